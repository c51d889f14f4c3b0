using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Render;

namespace ObdaRix.Render
{
    // Makes it up facing, have to scale and rotate to make it a wall or something else :)
    public class ShapeCylinder : Shape3D
    {
        #region Constants

        /// <summary>
        /// Number of sides used when the caller does not give a count.
        /// </summary>
        const int DEFAULT_SEGMENT_NUM = 64;

        int NUM_SEGMENTS = DEFAULT_SEGMENT_NUM;

        // 1 segment has 4 vertices
        // both cap segment has num segment vertices
        protected override int NUM_VERTICES { get { return (NUM_SEGMENTS * 4) + 4; } }

        /// <summary>
        /// For example, 64 segments give 774 indices, which is 258 triangles.
        /// </summary>
        protected override int NUM_TRIANGLES { get { return (NUM_INDICES / 3); } }

        // Each segment has 12 indices
        protected override int NUM_INDICES { get { return ((NUM_SEGMENTS * 12) + 6); } }

        #endregion

        public ShapeCylinder()
        { 
        }

        #region Initialize

        /// <summary>
        /// Uses a texture scale of 1 and the default number of segments.
        /// </summary>
        public void Initialize(string textureName, float radius, float height)
        {
            Initialize(textureName, radius, height, 1, DEFAULT_SEGMENT_NUM);
        }

        public void Initialize(string textureName, float radius, float height, int textureScale)
        {
            Initialize(textureName, radius, height, textureScale, DEFAULT_SEGMENT_NUM);
        }


        public void Initialize(float radius, float height, int numSegments)
        {
            Initialize(null, radius, height, 1, numSegments);
        }

        public void Initialize(string textureName, float radius, float height, int textureScale, int _numSegments)
        {
            // This must be set before StartInitialize, because the vertex and index counts are
            // worked out from it.
            NUM_SEGMENTS = _numSegments;

            StartInitialize(textureName);

            // Setup vertices for the specific shape
            
            SetVertices(radius, height, textureScale);
        }

        #endregion

        private void SetVertices(float radius, float height, int textureScale)
        {
            // Make an up facing cylinder.
            float halfHeight = height * 0.5f;
            // This is the chord length of one side. With radius 1 and 64 segments it is
            // 2·sin(π/64), about 0.098.
            float segmentLength = 2 * radius * (float)Math.Sin(Math.PI / NUM_SEGMENTS);
            int vi = 0;
            int ii = 0;

            // The cap diameter is divided by the texture width of the side wall, so the caps keep
            // the same texel size as the sides.
            float capTextureScale = (radius * 2) / (NUM_SEGMENTS * segmentLength / textureScale);
            CreateCap(radius, height, Vector3.Up, capTextureScale, ref vi, ref ii);
            CreateCap(radius, height, Vector3.Down, capTextureScale, ref vi, ref ii);

            // Each segment is twice the segment height (sin(180/numSegments)*2*radius)
            // So the full height is the segmentHeight * numSegments 
            // This current version is the actual texture size we want. The textureScale makes it not stretched at all
            float textureHeight = (height) / (NUM_SEGMENTS * segmentLength / textureScale);

            // The side vertices come after both caps. Each cap uses NUM_SEGMENTS+1 vertices,
            // including its centre vertex.
            int capOffset = vi; // For determining cylinder side indices
            // Setup each cylinder segment
            for (int i = 0; i <= NUM_SEGMENTS; ++i)
            {
                // Almost same process as making the verts for the cap and not sharing verts
                // Basically treat it as creating 2 caps that couldn't share vertices
                Vector3 dir = GetCircleVector(i);
                // A segment count plus one columns are made, and the last repeats the first angle
                // with u equal to textureScale, so the seam has its own vertices and the texture
                // does not wrap backwards across it.
                Vector2 texCoord = new Vector2((float)i / (float)NUM_SEGMENTS * (float)textureScale, 0);
                Vector2 texCoord2 = new Vector2((float)i / (float)NUM_SEGMENTS * (float)textureScale, textureHeight);

                // Top vertex
                verts[vi++] = new VertexPositionNormalTexture(dir * radius + Vector3.Up * halfHeight, dir, texCoord);
                // Bottom vertex
                verts[vi++] = new VertexPositionNormalTexture(dir * radius + Vector3.Down * halfHeight, dir, texCoord2);

                // The last column only closes the seam and starts no quad, so the side indices
                // number NUM_SEGMENTS·6 and the caps NUM_SEGMENTS·3 each.
                if (i < NUM_SEGMENTS)
                {
                    indices[ii++] = (capOffset + i * 2 + 1);
                    indices[ii++] = (capOffset + (i * 2 + 2));
                    indices[ii++] = (capOffset + i * 2);

                    indices[ii++] = (capOffset + i * 2 + 1);
                    indices[ii++] = (capOffset + (i * 2 + 3));
                    indices[ii++] = (capOffset + (i * 2 + 2));
                }
            }

            vertexBuffer.SetData<VertexPositionNormalTexture>(verts);
            indexBuffer.SetData<int>(indices);
        }

        // Create the top and bottom of the cylinder
        // The normal for the 2 caps is the same up and down direction
        void CreateCap(float radius, float height, Vector3 normal, float textureScale, ref int vi, ref int ii)
        {
            float halfHeight = height * 0.5f;
            float angle = 0.0f; // degrees of the circle - in radians
            // The step is 2π/NUM_SEGMENTS radians. For 64 segments that is about 0.098.
            float inc = 360.0f / NUM_SEGMENTS * (float)Math.PI / 180.0f;

            int offset = vi; // The offset to put the indices at
            verts[vi++] = new VertexPositionNormalTexture(normal * halfHeight, normal, new Vector2(0.5f * textureScale, 0.5f * textureScale));
            for (int i = 0; i < NUM_SEGMENTS; i++) // the loop Creates NUM_SEGMENT vertices
            {
                // Create the vertex positions - based on circle geometry
                Vector3 pos = (new Vector3((float)Math.Cos(angle) * radius, 0.0f, (float)Math.Sin(angle) * radius)) + (normal * halfHeight);
                // The circle is mapped into the 0..textureScale square. v is flipped so that the
                // +Z side of the cap gets the low v values.
                Vector2 texCoord = new Vector2(((float)Math.Cos(angle) + 1) * 0.5f * textureScale, ((float)Math.Sin(angle) - 1) * -0.5f * textureScale);

                // Create the vertex
                verts[vi++] = new VertexPositionNormalTexture(pos, normal, texCoord);

                // Increment angle to next segment
                angle += inc;

                // Create indices for the correct cap direction
                if (normal.Y > 0)
                {
                    indices[ii++] = (offset);
                    indices[ii++] = (offset + 1 + i);
                    // The modulo wraps the last triangle back to the first rim vertex, so the caps
                    // need no extra seam vertex.
                    indices[ii++] = (offset + 1 + ((i + 1) % NUM_SEGMENTS));
                }
                else
                {
                    // The winding is reversed from the top cap, so the bottom cap faces down and
                    // still survives back-face culling.
                    indices[ii++] = (offset);
                    indices[ii++] = (offset + 1 + ((i + 1) % NUM_SEGMENTS));
                    indices[ii++] = (offset + 1 + i);
                }
            }
        }

        Vector3 GetCircleVector(int i)
        {
            // Calculate the direction on the unit circle
            float angleInRad = (2.0f * (float)Math.PI) * ((float)i / (float)NUM_SEGMENTS);
            float vx = (float)Math.Cos(angleInRad);
            float vz = (float)Math.Sin(angleInRad);

            return new Vector3(vx, 0, vz);
        }
    }
}
