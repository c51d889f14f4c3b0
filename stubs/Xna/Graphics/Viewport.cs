// Stand-in for the XNA Framework 3.1 (the game's host): the screen area a camera draws to, and the mapping between it and the world.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A rectangle of the render target with a depth range. Project and Unproject map between
    /// world space and this rectangle the way XNA does (world * view * projection, divide by w).
    /// </summary>
    public struct Viewport
    {
        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public float MinDepth { get; set; }

        public float MaxDepth { get; set; }

        /// <summary>
        /// Width / Height, or 0 when either is 0.
        /// </summary>
        public float AspectRatio
        {
            get
            {
                if (Width == 0 || Height == 0)
                    return 0f;
                return (float)Width / (float)Height;
            }
        }

        /// <summary>
        /// The whole viewport, as XNA reports it on a computer monitor.
        /// </summary>
        public Rectangle TitleSafeArea
        {
            get { return new Rectangle(X, Y, Width, Height); }
        }

        /// <summary>
        /// Maps a world-space point to screen x, y (pixels) and depth z (MinDepth..MaxDepth).
        /// </summary>
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Vector3 clip = TransformAndDivide(source, world * view * projection);
            return new Vector3(
                (clip.X + 1f) * 0.5f * Width + X,
                (-clip.Y + 1f) * 0.5f * Height + Y,
                clip.Z * (MaxDepth - MinDepth) + MinDepth);
        }

        /// <summary>
        /// Maps screen x, y (pixels) and depth z (MinDepth..MaxDepth) back to world space.
        /// </summary>
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Vector3 clip = new Vector3(
                (source.X - X) / (float)Width * 2f - 1f,
                -((source.Y - Y) / (float)Height * 2f - 1f),
                (source.Z - MinDepth) / (MaxDepth - MinDepth));
            return TransformAndDivide(clip, Matrix.Invert(world * view * projection));
        }

        private static Vector3 TransformAndDivide(Vector3 position, Matrix matrix)
        {
            Vector4 result = Vector4.Transform(new Vector4(position, 1f), matrix);
            return new Vector3(result.X / result.W, result.Y / result.W, result.Z / result.W);
        }
    }
}
