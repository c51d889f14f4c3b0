/*
 * Builds a box centered on the origin as 36 unindexed vertices, six per face, forming two
 * triangles. Each vertex carries its face's flat normal and a texture corner. Initialize calls the
 * base StartInitialize with the texture name first. Then SetVertices fills the inherited verts
 * array and uploads it to vertexBuffer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
    public class ShapeBox : Shape3D
    {

        /// <summary>
        /// 36 = 6 faces × 2 triangles × 3 vertices; every triangle lists its own corners, so no
        /// index data is involved.
        /// </summary>
        protected override int NUM_VERTICES
        {
            get { return 36; }
        }

        /// <summary>
        /// Two triangles per face; this must stay in step with the 36 vertices written in
        /// SetVertices.
        /// </summary>
        protected override int NUM_TRIANGLES
        {
            get { return 12; }
        }

        public ShapeBox()
        {
        }

        /// <summary>
        /// dimensions are full edge lengths along x, y and z.
        /// </summary>
        public void Initialize(string textureName, Vector3 dimensions)
        {
            StartInitialize(textureName);

            SetVertices(dimensions);
        }

        private void SetVertices(Vector3 dimensions)
        {
            // Halving turns edge lengths into half-extents, so the corners sit at ±half:
            // dimensions (2, 4, 6) puts corners at x = ±1, y = ±2, z = ±3.
            dimensions *= 0.5f;
            // "Front" is the -z side and "back" the +z side, matching frontNormal (0, 0, -1) and
            // backNormal (0, 0, 1).
            Vector3 topLeftFront = new Vector3(-1.0f, 1.0f, -1.0f) * dimensions;
            Vector3 bottomLeftFront = new Vector3(-1.0f, -1.0f, -1.0f) * dimensions;
            Vector3 topRightFront = new Vector3(1.0f, 1.0f, -1.0f) * dimensions;
            Vector3 bottomRightFront = new Vector3(1.0f, -1.0f, -1.0f) * dimensions;
            Vector3 topLeftBack = new Vector3(-1.0f, 1.0f, 1.0f) * dimensions;
            Vector3 topRightBack = new Vector3(1.0f, 1.0f, 1.0f) * dimensions;
            Vector3 bottomLeftBack = new Vector3(-1.0f, -1.0f, 1.0f) * dimensions;
            Vector3 bottomRightBack = new Vector3(1.0f, -1.0f, 1.0f) * dimensions;

            // Each face has one flat normal, so a corner shared by three faces is written three
            // times with different normals; that is why the box needs 36 vertices rather than 8.
            Vector3 frontNormal = new Vector3(0.0f, 0.0f, -1.0f);
            Vector3 backNormal = new Vector3(0.0f, 0.0f, 1.0f);
            Vector3 topNormal = new Vector3(0.0f, 1.0f, 0.0f);
            Vector3 bottomNormal = new Vector3(0.0f, -1.0f, 0.0f);
            Vector3 leftNormal = new Vector3(-1.0f, 0.0f, 0.0f);
            Vector3 rightNormal = new Vector3(1.0f, 0.0f, 0.0f);

            // UV (0, 0) is the texture's top-left corner and v grows downward.
            Vector2 textureTopRight = new Vector2(1.0f, 0.0f);
            Vector2 textureTopLeft = new Vector2(0.0f, 0.0f);
            Vector2 textureBottomRight = new Vector2(1.0f, 1.0f);
            Vector2 textureBottomLeft = new Vector2(0.0f, 1.0f);

            // Front face.
            verts[0] = new VertexPositionNormalTexture(
                topLeftFront, frontNormal, textureTopRight);
            // On the front face the -x corners take u = 1 and the +x corners u = 0. The two
            // triangles share the diagonal topLeftFront–topRightFront... more exactly they share
            // the edge bottomLeftFront–topRightFront. Their corner order sets the winding that
            // back-face culling tests, so reordering corners can hide the face.
            verts[1] = new VertexPositionNormalTexture(
                bottomLeftFront, frontNormal, textureBottomRight);
            verts[2] = new VertexPositionNormalTexture(
                topRightFront, frontNormal, textureTopLeft);
            verts[3] = new VertexPositionNormalTexture(
                bottomLeftFront, frontNormal, textureBottomRight);
            verts[4] = new VertexPositionNormalTexture(
                bottomRightFront, frontNormal, textureBottomLeft);
            verts[5] = new VertexPositionNormalTexture(
                topRightFront, frontNormal, textureTopLeft);

            // Back face.
            verts[6] = new VertexPositionNormalTexture(
                topLeftBack, backNormal, textureTopLeft);
            // The back face maps -x corners to u = 0, the mirror of the front face; its triangles
            // share the diagonal topRightBack–bottomLeftBack.
            verts[7] = new VertexPositionNormalTexture(
                topRightBack, backNormal, textureTopRight);
            verts[8] = new VertexPositionNormalTexture(
                bottomLeftBack, backNormal, textureBottomLeft);
            verts[9] = new VertexPositionNormalTexture(
                bottomLeftBack, backNormal, textureBottomLeft);
            verts[10] = new VertexPositionNormalTexture(
                topRightBack, backNormal, textureTopRight);
            verts[11] = new VertexPositionNormalTexture(
                bottomRightBack, backNormal, textureBottomRight);

            // Top face.
            verts[12] = new VertexPositionNormalTexture(
                topLeftFront, topNormal, textureBottomRight);
            // On the top face the front edge gets v = 1 and the back edge v = 0, with -x corners
            // at u = 1; the triangles share the diagonal topLeftFront–topRightBack.
            verts[13] = new VertexPositionNormalTexture(
                topRightBack, topNormal, textureTopLeft);
            verts[14] = new VertexPositionNormalTexture(
                topLeftBack, topNormal, textureTopRight);
            verts[15] = new VertexPositionNormalTexture(
                topLeftFront, topNormal, textureBottomRight);
            verts[16] = new VertexPositionNormalTexture(
                topRightFront, topNormal, textureBottomLeft);
            verts[17] = new VertexPositionNormalTexture(
                topRightBack, topNormal, textureTopLeft);

            // Bottom face. 
            verts[18] = new VertexPositionNormalTexture(
                bottomLeftFront, bottomNormal, textureTopRight);
            // The bottom face flips v relative to the top: front edge v = 0, back edge v = 1, with
            // -x corners still at u = 1.
            verts[19] = new VertexPositionNormalTexture(
                bottomLeftBack, bottomNormal, textureBottomRight);
            verts[20] = new VertexPositionNormalTexture(
                bottomRightBack, bottomNormal, textureBottomLeft);
            verts[21] = new VertexPositionNormalTexture(
                bottomLeftFront, bottomNormal, textureTopRight);
            verts[22] = new VertexPositionNormalTexture(
                bottomRightBack, bottomNormal, textureBottomLeft);
            verts[23] = new VertexPositionNormalTexture(
                bottomRightFront, bottomNormal, textureTopLeft);

            // Left face.
            verts[24] = new VertexPositionNormalTexture(
                topLeftFront, leftNormal, textureTopLeft);
            // On the left face the front corners take u = 0 and the back corners u = 1.
            verts[25] = new VertexPositionNormalTexture(
                bottomLeftBack, leftNormal, textureBottomRight);
            verts[26] = new VertexPositionNormalTexture(
                bottomLeftFront, leftNormal, textureBottomLeft);
            verts[27] = new VertexPositionNormalTexture(
                topLeftBack, leftNormal, textureTopRight);
            verts[28] = new VertexPositionNormalTexture(
                bottomLeftBack, leftNormal, textureBottomRight);
            verts[29] = new VertexPositionNormalTexture(
                topLeftFront, leftNormal, textureTopLeft);

            // Right face. 
            verts[30] = new VertexPositionNormalTexture(
                topRightFront, rightNormal, textureTopRight);
            // The right face reverses the left face's u: front corners u = 1, back corners u = 0,
            // with the triangles sharing the diagonal topRightFront–bottomRightBack.
            verts[31] = new VertexPositionNormalTexture(
                bottomRightFront, rightNormal, textureBottomRight);
            verts[32] = new VertexPositionNormalTexture(
                bottomRightBack, rightNormal, textureBottomLeft);
            verts[33] = new VertexPositionNormalTexture(
                topRightBack, rightNormal, textureTopLeft);
            verts[34] = new VertexPositionNormalTexture(
                topRightFront, rightNormal, textureTopRight);
            verts[35] = new VertexPositionNormalTexture(
                bottomRightBack, rightNormal, textureBottomLeft);

            // Set attributes of the vertex buffer.
            vertexBuffer.SetData(verts);
        }
    }
}
