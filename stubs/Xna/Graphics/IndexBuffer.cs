// Stand-in for the XNA Framework 3.1 (the game's host): an index buffer that keeps its bytes.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A buffer of vertex indices, kept as bytes; GetData returns what SetData stored.
    /// </summary>
    public class IndexBuffer : GraphicsResource
    {
        private readonly byte[] data;

        /// <summary>
        /// A buffer of elementCount indices of indexType (short, ushort or int).
        /// </summary>
        public IndexBuffer(GraphicsDevice graphicsDevice, Type indexType, int elementCount, BufferUsage usage)
        {
            data = new byte[elementCount * Marshal.SizeOf(indexType)];
        }

        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize)
        {
            data = new byte[sizeInBytes];
        }

        public int SizeInBytes
        {
            get { return data.Length; }
        }

        /// <summary>
        /// Copies the start of the buffer into data, as far as either reaches.
        /// </summary>
        public void GetData<T>(T[] data) where T : struct
        {
            Span<byte> target = MemoryMarshal.AsBytes(data.AsSpan());
            int count = Math.Min(target.Length, this.data.Length);
            this.data.AsSpan(0, count).CopyTo(target);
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
