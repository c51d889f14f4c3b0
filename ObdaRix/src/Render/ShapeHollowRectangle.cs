/*
 * Builds a flat rectangular frame centred on the origin in the XY plane from twelve vertices and
 * eight triangles, forming four bands: top, left, bottom and right. The vertex and index buffers
 * are made on the first call to Initialize and reused afterwards. Each call rewrites the vertex
 * positions, colours and texture coordinates, then passes the texture name to FinishInitialize.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
    /// <summary>
    /// Hollow rectangle with border thickness.
    /// </summary>
    public class ShapeHollowRectangle : Shape
    {
        VertexPositionColorTexture[] verts;
        int[] indices;
        public ShapeHollowRectangle()
        {
        }

        public void Initialize(string textureName, float width, float height, float thickness)
        {
            Initialize(textureName, width, height, thickness, Microsoft.Xna.Framework.Graphics.Color.White);
        }

        public void Initialize(string textureName, float width, float height, float thickness, Color color)
        {
            primitiveType = PrimitiveType.TriangleList;

            float hw = width * 0.5f;
            float hh = height * 0.5f;
            // Band thickness is limited to half the smaller side so the inner edges cannot cross.
            // For example, width 4, height 2 and thickness 3 give t = 1, so the bands meet and
            // leave no hole.
            float t = Math.Min(thickness, Math.Min(hw, hh));

            // Texture coordinates map the texture across the whole outer rectangle, with u and v
            // as the band's share of width and height; width 10 and thickness 1 give u = 0.1.
            float u = thickness / width;
            float v = thickness / height;

            // The vertex and index counts never change, so the buffers and the index list can be
            // reused for any size or colour.
            if (verts == null)
            {
                verts = new VertexPositionColorTexture[12];
                numVertices = verts.Length;
                vertexElementSize = VertexPositionColorTexture.SizeInBytes;
                vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice, vertexElementSize * numVertices, BufferUsage.WriteOnly);
                // Each pair of triangles is one band: 0-1-2-3 top, 3-4-5-6 left, 6-7-8-9 bottom,
                // 2-7-10-11 right.
                indices = new int[] { 0, 1, 2, 0, 2, 3, 3, 4, 6, 4, 5, 6, 6, 7, 8, 6, 8, 9, 2, 7, 10, 2, 10, 11 };
                numIndices = indices.Length;
                indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, typeof(int), numIndices, BufferUsage.WriteOnly); indexBuffer.SetData(indices);
            }
            verts[0] = new VertexPositionColorTexture(new Vector3(-hw, hh, 0), color, new Vector2(0.0f, 0.0f));
            verts[1] = new VertexPositionColorTexture(new Vector3(hw, hh, 0), color, new Vector2(1.0f, 0.0f));
            verts[2] = new VertexPositionColorTexture(new Vector3(hw, hh - t, 0), color, new Vector2(1.0f, v));
            verts[3] = new VertexPositionColorTexture(new Vector3(-hw, hh - t, 0), color, new Vector2(0.0f, v));
            verts[4] = new VertexPositionColorTexture(new Vector3(-hw + t, hh - t, 0), color, new Vector2(u, v));
            verts[5] = new VertexPositionColorTexture(new Vector3(-hw + t, -hh + t, 0), color, new Vector2(u, 1.0f - v));
            verts[6] = new VertexPositionColorTexture(new Vector3(-hw, -hh + t, 0), color, new Vector2(0.0f, 1.0f - v));
            verts[7] = new VertexPositionColorTexture(new Vector3(hw, -hh + t, 0), color, new Vector2(1.0f, 1.0f - v));
            verts[8] = new VertexPositionColorTexture(new Vector3(hw, -hh, 0), color, new Vector2(1.0f, 1.0f));
            verts[9] = new VertexPositionColorTexture(new Vector3(-hw, -hh, 0), color, new Vector2(0.0f, 1.0f));
            verts[10] = new VertexPositionColorTexture(new Vector3(hw - t, -hh + t, 0), color, new Vector2(1.0f - u, 1.0f - v));
            verts[11] = new VertexPositionColorTexture(new Vector3(hw - t, hh - t, 0), color, new Vector2(1.0f - u, v));
            vertexBuffer.SetData(verts);
            FinishInitialize(textureName);
        }
    }
}
