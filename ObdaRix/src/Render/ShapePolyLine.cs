/*
 * Accumulates points into a line-strip shape and then uploads them to GPU buffers. Initialize
 * starts the lists with a first point, AddLineSegment appends each further point, and
 * FinishAddingLineSegments disposes any earlier buffers and creates new ones sized to the current
 * lists. Indices are simply 0, 1, 2 and onward in insertion order, so the strip joins the points
 * in the order they were added. OnReset empties both lists but keeps their allocations for reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
    public class ShapePolyLine : Shape
    {
        #region Parameters

        private List<VertexPositionColor> verts;
        private List<int> indices;

        #endregion


        #region Constructor

        public ShapePolyLine()
            : base()
        {
        }

        /// <summary>
        /// The primitive type is assigned only in this method.
        /// </summary>
        public override void OnReset()
        {
            // Set the shape (line strip).
            this.primitiveType = PrimitiveType.LineStrip;

            // indices is always created together with verts, so checking verts alone covers both
            // lists.
            if(verts != null)
            {
                verts.Clear();
                indices.Clear();
            }
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void Initialize(Vector3 start, Color startColor)
        {
            Initialize(1, start, startColor);
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void Initialize(int initialCapacity, Vector3 start, Color startColor)
        {
            // The lists are replaced only when the requested capacity differs from the current
            // one; otherwise earlier points stay and the new start is appended after them. For
            // example, with initialCapacity 1 and one point stored, Capacity is 1 and the list is
            // kept, but once a second point has made the list grow past 1, the next Initialize(1,
            // ...) starts fresh lists.
            if (verts == null || verts.Capacity != initialCapacity)
            {
                // Math.Max keeps a negative request from reaching the List constructor, which
                // rejects negative capacities; the index list gets one extra slot.
                verts = new List<VertexPositionColor>(Math.Max(0, initialCapacity));
                indices = new List<int>(initialCapacity + 1);
            }

            verts.Add(new VertexPositionColor(start, startColor));
            // Using the count before the add as the value makes each index equal its vertex's
            // position: 0 for the first point, 1 for the second.
            indices.Add(indices.Count);
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void AddLineSegment(Vector3 end, Color endColor)
        {
            // If no start point was given, the strip begins at the origin in white before this
            // point is appended.
            if (verts == null)
                Initialize(1, Vector3.Zero, Color.White);

            verts.Add(new VertexPositionColor(end, endColor));
            indices.Add(indices.Count);
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void FinishAddingLineSegments()
        {
            if (verts == null)
                Initialize(1, Vector3.Zero, Color.White);

            // Line segments; segmented needs init verts.
            // Create a new set of vertices.
            numVertices = verts.Count;

            vertexElementSize = VertexPositionColor.SizeInBytes;
            // Earlier buffers are released before they are replaced, so this method can be called
            // again after more points are added.
            if (vertexBuffer != null)
                vertexBuffer.Dispose();
            vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice,
                vertexElementSize * numVertices, BufferUsage.WriteOnly);
            
            // ToArray copies the list, so points added later do not reach the GPU until this
            // method runs again.
            vertexBuffer.SetData<VertexPositionColor>(verts.ToArray<VertexPositionColor>());

            // Set the line's indices.
            numIndices = indices.Count;
            if (indexBuffer != null)
                indexBuffer.Dispose();
            indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice,
                typeof(int), numIndices, BufferUsage.WriteOnly);
            indexBuffer.SetData<int>(indices.ToArray<int>());

            FinishInitialize();
        }

        #endregion
    }
}
