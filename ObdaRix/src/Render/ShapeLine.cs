/*
 * Builds a two-vertex line-list shape running from the local origin to a given end point. The
 * first Initialize call creates the vertex buffer, the index buffer and the fixed index pair.
 * Later calls reuse those buffers and only rewrite the two vertices, so the same line can be moved
 * or recolored without allocating new GPU buffers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
    public class ShapeLine : Shape
    {
        #region Parameters

        private VertexPositionColor[] verts = null;
        private int[] indices = null;

        #endregion


        #region Constructor

        public ShapeLine()
            : base()
        {
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void Initialize(Vector3 endPoint)
        {
            // Both ends default to white.
            Initialize(endPoint, Color.White, Color.White);
        }

        public void Initialize(Vector3 endPoint, Color start, Color end)
        {
            // Set the shape (line list).
            this.primitiveType = PrimitiveType.LineList;

            // Line segments; segmented needs init verts.
            if (verts == null)
            {
                // Create a new set of vertices.
                verts = new VertexPositionColor[2];
                numVertices = verts.Length;

                vertexElementSize = VertexPositionColor.SizeInBytes;
                vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice,
                vertexElementSize * numVertices, BufferUsage.WriteOnly);

                // Set the line's indices.
                indices = new int[2] { 0, 1 };
                numIndices = indices.Length;
                indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice,
                typeof(int), numIndices, BufferUsage.WriteOnly);
                indexBuffer.SetData<int>(indices);
            }

            // Set the line coordinates.
            verts[0] = new VertexPositionColor(new Vector3(0, 0, 0), start);
            // The start vertex always sits at the origin, so endPoint is measured from the origin
            // of the shape's local space.
            verts[1] = new VertexPositionColor(endPoint, end);
            // The vertices are uploaded on every call, while the index buffer is written only once
            // because the pair 0, 1 never changes.
            vertexBuffer.SetData<VertexPositionColor>(verts);


            // Called last, after both buffers hold data.
            FinishInitialize();
        }

        #endregion
    }
}
