/*
 * Builds an indexed sphere from latitude rings. SetVertices generates the northern hemisphere ring
 * by ring, from the pole down to the equator. Each vertex off the equator is stored beside its
 * mirror below the equator, and AddTriangle writes each northern triangle's mirrored partner from
 * the far end of the index array, so one pass fills both hemispheres. NUM_STRIPS, the number of
 * rings per hemisphere, is set before StartInitialize because the vertex and index counts derive
 * from it.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace ObdaRix.Render
{
    public class ShapeSphere : Shape3D
    {
        private const int DEFAULT_STRIP_NUM = 32;

        private int NUM_STRIPS = DEFAULT_STRIP_NUM;

        protected override int NUM_VERTICES
        {
            // The pole pair, plus 2(4s+1) vertices for each ring s below N, plus 4N+1 unmirrored
            // equator vertices, sums to 4N² + 2N + 1; N = 32 gives 4161.
            get { return (4 * (NUM_STRIPS - 1) + 10) * (NUM_STRIPS - 1) + 7; }
        }

        protected override int NUM_TRIANGLES
        {
            // Ring s adds 8s - 4 northern triangles, summing to 4N² per hemisphere, then doubled
            // by the mirror.
            get { return 8 * NUM_STRIPS * NUM_STRIPS; }
        }
        protected override int NUM_INDICES
        {
            get { return NUM_TRIANGLES * 3; }
        }

        private int nextIndex;
        private int nextVertex;
        private float radius;

        public ShapeSphere(){}

        public void Initialize(string textureName, float radius)
        {
            Initialize(textureName, radius, DEFAULT_STRIP_NUM);
        }

        public void Initialize(float radius, int numStrips)
        {
            Initialize(null, radius, numStrips);
        }

        public void Initialize(string textureName, float _radius, int numStrips)
        {
            NUM_STRIPS = numStrips;
            radius = _radius;

            StartInitialize(textureName);
            SetVertices(radius);
            vertexBuffer.SetData(verts);
            indexBuffer.SetData(indices);
        }

        private void SetVertices(float radius)
        {
            nextIndex = 0;
            nextVertex = 0;

            AddFirstMeshStrip();
            int previousStripVertex = 2;
            for (int strip = 2; strip <= NUM_STRIPS; strip++)
                previousStripVertex = AddTriangleStrip(strip, previousStripVertex);
        }

        bool isEquator(int strip)
        {
            return strip == NUM_STRIPS;
        }

        private void AddFirstMeshStrip()
        {
            Vector3 position = new Vector3(0, radius, 0);
            Vector3 tangent = Vector3.Cross(position, Vector3.UnitX);
            Vector3 normal = Vector3.Normalize(position);
            AddVertex(position, tangent, normal, new Vector2(0.5f, 0), false);

            int firstStripVertex = 2;
            // Off the equator, vertices come in north/south pairs, so the next northern vertex is
            // two slots on; on the equator, which ring 1 is only when NUM_STRIPS is 1, it is one
            // slot on.
            int offset = isEquator(1) ? 1 : 2;
            int triangles = CreateStripVertices(1, isEquator(1));
            for (int i = 0; i < triangles; i++)
            {
                // Fan around the pole at vertex 0: with two or more strips this makes (0,2,4),
                // (0,4,6), (0,6,8) and (0,8,10), the last using the ring's seam vertex.
                AddTriangle(0, firstStripVertex, firstStripVertex + offset);
                firstStripVertex += offset;
            }
        }
        private int AddTriangleStrip(int strip, int previousStripVertex)
        {
            int nextStripVertex = nextVertex;
            CreateStripVertices(strip, isEquator(strip));

            int offset = isEquator(strip) ? 1 : 2;
            for (int quadrant = 0; quadrant < 4; quadrant++)
            {
                // In each quadrant, ring s has s - 1 inner steps and s outer steps, giving
                // alternating outward and inward triangles plus one closing outward triangle, 2s -
                // 1 in all.
                for (int triangle = 0; triangle < strip - 1; triangle++)
                {
                    AddTriangle(previousStripVertex, nextStripVertex, nextStripVertex + offset);
                    nextStripVertex += offset;
                    AddTriangle(nextStripVertex, previousStripVertex + 2, previousStripVertex);
                    previousStripVertex += 2;
                }
                AddTriangle(previousStripVertex, nextStripVertex, nextStripVertex + offset);
                nextStripVertex += offset;
            }
            // previousStripVertex now sits on the inner ring's seam pair; stepping past it lands
            // on the first vertex of the ring just built, which becomes the inner ring for the
            // next strip.
            return previousStripVertex + 2;
        }

        private void AddTriangle(int vectorIndex1, int vectorIndex2, int vectorIndex3)
        {
            indices[nextIndex] = vectorIndex1;
            indices[nextIndex + 1] = vectorIndex3;
            indices[nextIndex + 2] = vectorIndex2;

            // The mirrored triangle is written backwards from the end, so read forwards it is S2,
            // S3, S1; this reversal undoes the winding flip caused by mirroring in Y.
            indices[indices.Length - nextIndex - 1] = GetSouthernVertexIndex(vectorIndex1);
            indices[indices.Length - nextIndex - 2] = GetSouthernVertexIndex(vectorIndex3);
            indices[indices.Length - nextIndex - 3] = GetSouthernVertexIndex(vectorIndex2);
            
            nextIndex += 3;
        }

        private int GetSouthernVertexIndex(int index)
        {
            // The equator vertices are the last 4N + 1 and have no mirror, so they are shared;
            // every other vertex has its southern twin one slot later.
            if (index >= verts.Length - (4 * NUM_STRIPS + 1)) //are we at one of the southern vertices
                return index;
            return index + 1;
        }

        private int CreateStripVertices(int strip, bool isOnEquator)
        {
            // theta is measured from the north pole; ring N has theta π/2, height 0 and full
            // radius, which is the equator.
            double theta = (Math.PI/2) * strip / (double) NUM_STRIPS;
            float height = (float) Math.Cos(theta) * radius;
            double scale = Math.Sin(theta);

            int numVertices = strip * 4;
            Vector3 position, tangent, normal;
            Vector2 textureCoordinate;
            for (int i = 0; i < numVertices; i++)
            {
                double phi = (Math.PI * 2) * i / (double) numVertices;
                float xPosition = (float) (-scale * Math.Cos(phi)) * radius;
                float zPosition = (float) (scale * Math.Sin(phi)) * radius;

                position = new Vector3(xPosition, height, zPosition);
                tangent = Vector3.Cross(position, Vector3.UnitX);
                normal = Vector3.Normalize(position);
                // v runs from 0 at the pole to 0.5 at the equator; the mirror uses 1 - v for the
                // southern half.
                textureCoordinate = new Vector2(i / (float) numVertices, strip * 0.5f / NUM_STRIPS);
                AddVertex(position, tangent, normal, textureCoordinate, isOnEquator);
            }

            // Seam vertex at the same position as vertex 0 but with u = 1, so the ring's last
            // triangles do not wrap the texture back across to u = 0.
            position = new Vector3((float)-scale * radius, height, 0);
            tangent = Vector3.Cross(position, Vector3.UnitX);
            normal = Vector3.Normalize(position);
            textureCoordinate = new Vector2(1, strip * 0.5f / NUM_STRIPS);
            AddVertex(position, tangent, normal, textureCoordinate, isOnEquator);
            return numVertices;
        }

        private void AddVertex(Vector3 position, Vector3 tangent, Vector3 normal, Vector2 texture, bool isOnEquator)
        {
            verts[nextVertex++] = new VertexPositionNormalTexture(position, normal, texture);
            if (!isOnEquator)
            {
                position = new Vector3(position.X, -position.Y, position.Z);
                normal = Vector3.Normalize(position);
                texture = new Vector2(texture.X, 1 - texture.Y);
                verts[nextVertex++] = new VertexPositionNormalTexture(position, normal, texture);
            }
        }
    }
}
