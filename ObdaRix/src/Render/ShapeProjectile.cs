/*
 * Builds a projectile from three textured quads crossing at the origin, one in each axis plane, so
 * it looks solid from any direction without a closed mesh. Initialize calls StartInitialize before
 * SetVertices, which fills the 36 non-indexed vertices in verts and uploads them to vertexBuffer.
 * Each quad is written twice, once per side, with opposite normals and an opposite turning order
 * of corners, so each side faces its own viewer.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace ObdaRix.Render
{
    public class ShapeProjectile : Shape3D  
    {
        protected override int NUM_VERTICES
        {
            // Three quads, two sides each, two triangles per side, three vertices per triangle: 3
            // × 2 × 2 × 3 = 36.
            get { return 36; }
        }

        protected override int NUM_TRIANGLES
        {
            get { return 12; }
        }

        public ShapeProjectile()
        {}

        public void Initialize(string textureName, Vector3 dimensions)
        {
            StartInitialize(textureName);
            SetVertices(dimensions);
        }

        private void SetVertices(Vector3 dimensions)
        {
            // Halving lets the corner vectors span the full size: with dimensions (2, 1, 4) the
            // vertical XY quad runs from x -1 to 1 and y -0.5 to 0.5, and the flat quad runs from
            // z -2 to 2.
            dimensions *= 0.5f;

            // These four lie at z 0 and form the vertical quad facing along Z.
            Vector3 topLeftFront = new Vector3(-1f, 1f, 0f) * dimensions;
            Vector3 bottomLeftFront = new Vector3(-1f, -1f, 0f) * dimensions;
            Vector3 topRightFront = new Vector3(1f, 1f, 0f) * dimensions;
            Vector3 bottomRightFront = new Vector3(1f, -1f, 0f) * dimensions;

            // These four lie in the XZ plane, with Y zero, and form the horizontal quad.
            Vector3 flatLeftFront = new Vector3(-1f, 0, -1f) * dimensions;
            Vector3 flatLeftBack = new Vector3(-1f, 0, 1f) * dimensions;
            Vector3 flatRightFront = new Vector3(1f, 0, -1f) * dimensions;
            Vector3 flatRightBack = new Vector3(1f, 0, 1f) * dimensions;
            // These four lie at x 0 and form the vertical quad facing along X.
            Vector3 crossTopFront = new Vector3(0, 1, -1f) * dimensions;
            Vector3 crossBottomFront = new Vector3(0, -1, -1f) * dimensions;
            Vector3 crossTopBack = new Vector3(0, 1, 1f) * dimensions;
            Vector3 crossBottomBack = new Vector3(0, -1, 1f) * dimensions;

            Vector3 front = -Vector3.UnitZ;
            Vector3 back = Vector3.UnitZ;
            Vector3 up = Vector3.UnitY;
            Vector3 down = -Vector3.UnitY;
            Vector3 left = -Vector3.UnitX;
            Vector3 right = Vector3.UnitX;

            Vector2 textureTopRight = new Vector2(1.0f, 0.0f);
            Vector2 textureTopLeft = new Vector2(0.0f, 0.0f);
            Vector2 textureBottomRight = new Vector2(1.0f, 1.0f);
            Vector2 textureBottomLeft = new Vector2(0.0f, 1.0f);

            // Front side of the XY quad, normal -Z. The world -x corners get u = 1, so seen from
            // -Z, where -x is on the viewer's right, the image is not mirrored.
            verts[0] = new VertexPositionNormalTexture(topLeftFront, front, textureTopRight);
            verts[1] = new VertexPositionNormalTexture(bottomLeftFront, front, textureBottomRight);
            verts[2] = new VertexPositionNormalTexture(topRightFront, front, textureTopLeft);
            verts[3] = new VertexPositionNormalTexture(bottomLeftFront, front, textureBottomRight);
            verts[4] = new VertexPositionNormalTexture(bottomRightFront, front, textureBottomLeft);
            verts[5] = new VertexPositionNormalTexture(topRightFront, front, textureTopLeft);

            // Back side of the same corners: each triangle lists them in the opposite turning
            // order, and u now follows +x, so the image also reads unmirrored from +Z.
            verts[6] = new VertexPositionNormalTexture(topRightFront, back, textureTopRight);
            verts[7] = new VertexPositionNormalTexture(bottomRightFront, back, textureBottomRight);
            verts[8] = new VertexPositionNormalTexture(topLeftFront, back, textureTopLeft);
            verts[9] = new VertexPositionNormalTexture(bottomRightFront, back, textureBottomRight);
            verts[10] = new VertexPositionNormalTexture(bottomLeftFront, back, textureBottomLeft);
            verts[11] = new VertexPositionNormalTexture(topLeftFront, back, textureTopLeft);

            // Upper side of the flat quad, normal +Y; its lower side follows with the opposite
            // turning order.
            verts[12] = new VertexPositionNormalTexture(flatLeftBack, up, textureTopRight);
            verts[13] = new VertexPositionNormalTexture(flatLeftFront, up, textureBottomRight);
            verts[14] = new VertexPositionNormalTexture(flatRightBack, up, textureTopLeft);
            verts[15] = new VertexPositionNormalTexture(flatLeftFront, up, textureBottomRight);
            verts[16] = new VertexPositionNormalTexture(flatRightFront, up, textureBottomLeft);
            verts[17] = new VertexPositionNormalTexture(flatRightBack, up, textureTopLeft);

            verts[18] = new VertexPositionNormalTexture(flatRightBack, down, textureTopRight);
            verts[19] = new VertexPositionNormalTexture(flatRightFront, down, textureBottomRight);
            verts[20] = new VertexPositionNormalTexture(flatLeftBack, down, textureTopLeft);
            verts[21] = new VertexPositionNormalTexture(flatRightFront, down, textureBottomRight);
            verts[22] = new VertexPositionNormalTexture(flatLeftFront, down, textureBottomLeft);
            verts[23] = new VertexPositionNormalTexture(flatLeftBack, down, textureTopLeft);

            // The two sides of the YZ quad, normals -X and +X, built the same way.
            verts[24] = new VertexPositionNormalTexture(crossTopBack, left, textureTopRight);
            verts[25] = new VertexPositionNormalTexture(crossBottomBack, left, textureBottomRight);
            verts[26] = new VertexPositionNormalTexture(crossTopFront, left, textureTopLeft);
            verts[27] = new VertexPositionNormalTexture(crossBottomBack, left, textureBottomRight);
            verts[28] = new VertexPositionNormalTexture(crossBottomFront, left, textureBottomLeft);
            verts[29] = new VertexPositionNormalTexture(crossTopFront, left, textureTopLeft);

            verts[30] = new VertexPositionNormalTexture(crossTopFront, right, textureTopRight);
            verts[31] = new VertexPositionNormalTexture(crossBottomFront, right, textureBottomRight);
            verts[32] = new VertexPositionNormalTexture(crossTopBack, right, textureTopLeft);
            verts[33] = new VertexPositionNormalTexture(crossBottomFront, right, textureBottomRight);
            verts[34] = new VertexPositionNormalTexture(crossBottomBack, right, textureBottomLeft);
            verts[35] = new VertexPositionNormalTexture(crossTopBack, right, textureTopLeft);

            // All 36 vertices are uploaded in one call, so every slot in verts must be filled
            // above.
            vertexBuffer.SetData(verts);
        }
    }
}
