// Stand-in for the XNA Framework 3.1 (the game's host): a display mode.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A screen size and pixel format.
    /// </summary>
    public struct DisplayMode
    {
        private readonly int width;
        private readonly int height;
        private readonly SurfaceFormat format;

        internal DisplayMode(int width, int height, SurfaceFormat format)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        public SurfaceFormat Format
        {
            get { return format; }
        }
    }
}
