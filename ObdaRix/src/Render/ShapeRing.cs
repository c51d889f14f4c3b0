/*
 * Builds a ring centered on the origin around the y axis: a top cap and a bottom cap, an outer
 * wall facing outward and an inner wall facing the axis. Each of the four parts is a strip of
 * NUM_SEGMENTS + 1 vertex pairs. The extra pair repeats the first angle so the texture seam gets
 * its own UVs. Initialize stores the segment count, calls StartInitialize, then SetVertices.
 * SetVertices runs the four builders with running vertex and index cursors passed by ref, so each
 * part's indices are offset by where its vertices begin. It then uploads both buffers.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
    public class ShapeRing : Shape3D
    {
        private const int DEFAULT_SEGMENT_NUM = 64;
        /// <summary>
        /// Assigned in Initialize before StartInitialize, so the vertex and index counts derived
        /// from it already reflect the new value when StartInitialize runs.
        /// </summary>
        private int NUM_SEGMENTS = DEFAULT_SEGMENT_NUM;

        /// <summary>
        /// 4 parts × (NUM_SEGMENTS + 1) pairs × 2 vertices; with 64 segments that is 4 × 65 × 2 =
        /// 520.
        /// </summary>
        protected override int NUM_VERTICES
        {
            get { return NUM_SEGMENTS * 8 + 8; }
        }

        protected override int NUM_TRIANGLES
        {
            // Each part contributes NUM_SEGMENTS quads of two triangles, i.e. six indices per
            // quad.
            get { return NUM_INDICES / 3; }
        }

        protected override int NUM_INDICES
        {
            // With 64 segments this is 64 * 24 = 1536 indices, 512 triangles.
            get { return NUM_SEGMENTS * 4 * 6; }
        }

        public ShapeRing()
        {
        }

        public void Initialize(string textureName, float innerRadius, float outerRadius, float height)
        {
            Initialize(textureName, innerRadius, outerRadius, height, 1, DEFAULT_SEGMENT_NUM);
        }

        public void Initialize(string textureName, float innerRadius, float outerRadius, float height, int textureScale)
        {
            Initialize(textureName, innerRadius, outerRadius, height, textureScale, DEFAULT_SEGMENT_NUM);
        }

        /// <summary>
        /// This overload passes a null texture name and a texture scale of 1.
        /// </summary>
        public void Initialize(float innerRadius, float outerRadius, float height, int numSegments)
        {
            Initialize(null, innerRadius, outerRadius, height, 1, numSegments);
        }
        
        public void Initialize(string textureName, float innerRadius, float outerRadius, float height, int textureScale, int _numSegments)
        {
            NUM_SEGMENTS = _numSegments;

            StartInitialize(textureName);

            SetVertices(innerRadius, outerRadius, height, textureScale);
        }

        private void SetVertices(float innerRadius, float outerRadius, float height, int textureScale)
        {
            // compute texture scale for the caps
            float edgeLength = 2.0f * outerRadius * (float)Math.Sin(Math.PI / NUM_SEGMENTS);
            int idxV = 0;
            int idxI = 0;

            // U repeats textureScale times around the ring. V is the ring's width divided by the
            // approximate perimeter per repeat. Example: inner 0.5, outer 1, 64 segments, scale 1:
            // edgeLength ≈ 0.098, perimeter ≈ 6.28, V ≈ 0.5 / 6.28 ≈ 0.08.
            Vector2 uvCap = new Vector2(textureScale, (outerRadius - innerRadius) / (NUM_SEGMENTS * edgeLength / textureScale));

            // Vertices and indices are laid out in this order: top cap, bottom cap, outer wall,
            // inner wall.
            CreateCap(innerRadius, outerRadius, height, Vector3.Up, uvCap, ref idxV, ref idxI);
            CreateCap(innerRadius, outerRadius, height, Vector3.Down, uvCap, ref idxV, ref idxI);

            // The walls reuse uvCap, so their V range comes from the ring width, not from height.
            // A modifier of -1 turns the inner wall's normals toward the axis.
            CreateBody(outerRadius, height, 1.0f, uvCap, ref idxV, ref idxI);
            CreateBody(innerRadius, height, -1.0f, uvCap, ref idxV, ref idxI);

            // set data onto the vertex and index buffer
            vertexBuffer.SetData(verts);
            indexBuffer.SetData(indices);
        }

        private void CreateCap(float innerRadius, float outerRadius, float height, Vector3 normal, Vector2 textureScale, ref int vi, ref int ii)
        {
            // height is the distance from the origin, so we get a cap above the origin and a cap below the origin
            float halfHeight = height * 0.5f;
            float angle = 0;
            float angleStep = (float)(Math.PI * 2.0f) / NUM_SEGMENTS;
            // Start of this cap's vertices, added to every index so the indices point into this
            // part rather than the start of the buffer.
            int currVertIndex = vi;

            // Inclusive bound: the loop writes NUM_SEGMENTS + 1 pairs, and the last pair lands at
            // 2π, on top of the first.
            for (int i = 0; i <= NUM_SEGMENTS; i++)
            {
                // create vertices
                Vector3 pos1 = new Vector3((float)Math.Cos(angle) * outerRadius, 0, (float)Math.Sin(angle) * outerRadius) + normal * halfHeight;
                // Each pair is an outer point (v = 0) and an inner point at the same angle (v =
                // textureScale.Y), both lifted or lowered by half the height along the cap normal.
                Vector3 pos2 = new Vector3((float)Math.Cos(angle) * innerRadius, 0, (float)Math.Sin(angle) * innerRadius) + normal * halfHeight;
                Vector2 uv1 = new Vector2(i / (float)NUM_SEGMENTS * textureScale.X, 0);
                Vector2 uv2 = new Vector2(i / (float)NUM_SEGMENTS * textureScale.X, textureScale.Y);

                verts[vi++] = new VertexPositionNormalTexture(
                    pos1,
                    normal,
                    uv1
                    );

                verts[vi++] = new VertexPositionNormalTexture(
                    pos2,
                    normal,
                    uv2
                    );
                angle += angleStep;

                // The last pair only closes the seam; a quad from it would reach into the next part.
                if (i == NUM_SEGMENTS)
                {
                    break;
                }

                // create indices
                // while were at it, create the indices for the cap
                if (normal.Y < 0)
                {
                    // % binds before +, so for more than three segments these offsets are 2 and 3,
                    // the next pair. The bottom cap orders outer i, inner i, outer i+1, the
                    // reverse of the top cap, so each cap faces along its own normal.
                    indices[ii++] = currVertIndex + i * 2;
                    indices[ii++] = currVertIndex + i * 2 + 1;
                    indices[ii++] = currVertIndex + i * 2 + 2 % NUM_SEGMENTS;

                    indices[ii++] = currVertIndex + i * 2 + 2 % NUM_SEGMENTS;
                    indices[ii++] = currVertIndex + i * 2 + 1;
                    indices[ii++] = currVertIndex + i * 2 + 3 % NUM_SEGMENTS;
                }
                else
                {
                    indices[ii++] = currVertIndex + i * 2;
                    indices[ii++] = currVertIndex + i * 2 + 2 % NUM_SEGMENTS;
                    indices[ii++] = currVertIndex + i * 2 + 1;

                    indices[ii++] = currVertIndex + i * 2 + 2 % NUM_SEGMENTS;
                    indices[ii++] = currVertIndex + i * 2 + 3 % NUM_SEGMENTS;
                    indices[ii++] = currVertIndex + i * 2 + 1;
                }
            }
        }

        private void CreateBody(float radius, float height, float normalModifier, Vector2 textureScale, ref int vi, ref int ii)
        {
            float halfHeight = height * 0.5f;
            int currVertIndex = vi;

            for (int i = 0; i <= NUM_SEGMENTS; i++)
            {
                // create vertices
                Vector3 vec = GetCircleVector(i);
                // Flipping vec before scaling negates both normal and position, so inner-wall
                // vertex i sits half a turn from outer-wall vertex i; the circle is still fully
                // covered, only the texture seam moves to the opposite side.
                vec *= normalModifier;

                // Top vertices take v = 0 and bottom vertices v = textureScale.Y, so each wall
                // uses the same V span as the caps.
                Vector2 uv1 = new Vector2(i / (float)NUM_SEGMENTS * textureScale.X, 0);
                Vector2 uv2 = new Vector2(i / (float)NUM_SEGMENTS * textureScale.X, textureScale.Y);

                verts[vi++] = new VertexPositionNormalTexture(
                    vec * radius + Vector3.Up * halfHeight,
                    vec,
                    uv1
                );

                verts[vi++] = new VertexPositionNormalTexture(
                    vec * radius + Vector3.Down * halfHeight,
                    vec,
                    uv2
               );

                // create indices
                if (i < NUM_SEGMENTS)
                {
                    // Outer and inner walls use opposite windings so each is front-facing from the
                    // side its normal points to.
                    if (normalModifier > 0)
                    {
                        indices[ii++] = currVertIndex + i * 2 + 1;
                        indices[ii++] = currVertIndex + (i * 2 + 2);
                        indices[ii++] = currVertIndex + i * 2;

                        indices[ii++] = currVertIndex + i * 2 + 1;
                        indices[ii++] = currVertIndex + (i * 2 + 3);
                        indices[ii++] = currVertIndex + (i * 2 + 2);
                    }
                    else
                    {
                        indices[ii++] = currVertIndex + i * 2 + 1;
                        indices[ii++] = currVertIndex + i * 2;
                        indices[ii++] = currVertIndex + (i * 2 + 2);

                        indices[ii++] = currVertIndex + i * 2 + 1;
                        indices[ii++] = currVertIndex + (i * 2 + 2);
                        indices[ii++] = currVertIndex + (i * 2 + 3);
                    }
                }
            }
        }

        private Vector3 GetCircleVector(int i)
        {
            // i = NUM_SEGMENTS gives 2π, the same point as i = 0 up to float rounding, which the
            // closing vertex pair relies on.
            float angle = i * (float)(Math.PI * 2.0f) / NUM_SEGMENTS;
            var x = (float)Math.Cos(angle);
            var z = (float)Math.Sin(angle);
            return new Vector3(x, 0, z);
        }
    }
}
