// Stand-in for the XNA Framework 3.1 (the game's host): a 2D texture that keeps its pixels.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A 2D texture: its size and its pixels (four bytes each, all zero until written).
    /// </summary>
    public class Texture2D : Texture
    {
        private readonly int width;
        private readonly int height;
        private readonly byte[] pixels;

        internal Texture2D(int width, int height, string name)
        {
            this.width = width;
            this.height = height;
            this.name = name;
            pixels = new byte[width * height * 4];
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        /// <summary>
        /// Copies the pixels into data, row by row, as far as data reaches.
        /// </summary>
        public void GetData<T>(T[] data) where T : struct
        {
            Span<byte> target = MemoryMarshal.AsBytes(data.AsSpan());
            int count = Math.Min(target.Length, pixels.Length);
            pixels.AsSpan(0, count).CopyTo(target);
        }

        /// <summary>
        /// Copies data into the pixels, row by row, as far as either reaches.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct
        {
            ReadOnlySpan<byte> source = MemoryMarshal.AsBytes(new ReadOnlySpan<T>(data));
            int count = Math.Min(source.Length, pixels.Length);
            source.Slice(0, count).CopyTo(pixels);
        }
    }
}
