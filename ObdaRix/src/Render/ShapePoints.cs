/*
 * Accumulates coloured points in lists and uploads them to vertex and 32-bit index buffers for
 * point-list drawing. Points are added with AddPoint; FinishAddingPoints then builds new buffers
 * each time it is called and finishes with the base Shape's FinishInitialize.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
    public class ShapePoints : Shape
    {
        private List<VertexPositionColor> verts;
        private List<int> indices;

        public ShapePoints()
        {
        }

        /// <summary>
        /// Clears the lists but keeps their capacity, so a later Initialize with the same value
        /// won't reallocate.
        /// </summary>
        public override void OnReset()
        {
            primitiveType = PrimitiveType.PointList;
            if (verts != null)
            {
                verts.Clear();
                indices.Clear();
            }
        }

        public void Initialize(int initialCapacity)
        {
            // Reallocates only when the capacity differs; a List grows past its initial capacity
            // as points are added, so calling again with the old value after growth discards the
            // points.
            if (verts == null || verts.Capacity != initialCapacity)
            {
                verts = new List<VertexPositionColor>(System.Math.Max(0, initialCapacity));
                indices = new List<int>(initialCapacity);
            }
        }

        public void AddPoint(Vector3 point, Color color)
        {
            if (verts == null) Initialize(1);
            verts.Add(new VertexPositionColor(point, color));
            // Index i always refers to vertex i.
            indices.Add(indices.Count);
        }

        public void FinishAddingPoints()
        {
            if (verts == null) Initialize(1);
            numVertices = verts.Count;
            vertexElementSize = VertexPositionColor.SizeInBytes;
            if (vertexBuffer != null) vertexBuffer.Dispose();
            vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice, vertexElementSize * numVertices, BufferUsage.WriteOnly);
            vertexBuffer.SetData(verts.ToArray());

            numIndices = indices.Count;
            if (indexBuffer != null) indexBuffer.Dispose();
            indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, typeof(int), numIndices, BufferUsage.WriteOnly);
            indexBuffer.SetData(indices.ToArray());

            FinishInitialize();
        }
    }
}
