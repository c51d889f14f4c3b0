// Stand-in for the XNA Framework 3.1 (the game's host): a vertex buffer written often.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A vertex buffer meant to be rewritten every frame; its contents are never lost here.
    /// </summary>
    public class DynamicVertexBuffer : VertexBuffer
    {
        public DynamicVertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
            : base(graphicsDevice, sizeInBytes, usage)
        {
        }

        public bool IsContentLost
        {
            get { return false; }
        }

        /// <summary>
        /// Writes elementCount elements from data[startIndex], the first at offsetInBytes and each next one vertexStride bytes further.
        /// </summary>
        public void SetData<T>(int offsetInBytes, T[] data, int startIndex, int elementCount, int vertexStride, SetDataOptions options) where T : struct
        {
            int elementSize = Unsafe.SizeOf<T>();
            ReadOnlySpan<byte> source = MemoryMarshal.AsBytes(new ReadOnlySpan<T>(data, startIndex, elementCount));
            for (int i = 0; i < elementCount; i++)
            {
                source.Slice(i * elementSize, elementSize).CopyTo(this.data.AsSpan(offsetInBytes + i * vertexStride));
            }
        }
    }
}
