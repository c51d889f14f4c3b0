// Stand-in for the XNA Framework 3.1 (the game's host): a vertex buffer that keeps its bytes.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A buffer of vertex data, kept as bytes.
    /// </summary>
    public class VertexBuffer : GraphicsResource
    {
        internal readonly byte[] data;

        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
        {
            data = new byte[sizeInBytes];
        }

        public int SizeInBytes
        {
            get { return data.Length; }
        }

        /// <summary>
        /// Copies the elements to the start of the buffer, as far as the buffer reaches.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct
        {
            ReadOnlySpan<byte> source = MemoryMarshal.AsBytes(new ReadOnlySpan<T>(data));
            int count = Math.Min(source.Length, this.data.Length);
            source.Slice(0, count).CopyTo(this.data);
        }
    }
}
