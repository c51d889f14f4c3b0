// Stand-in for the XNA Framework 3.1 (the game's host): pixel formats.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Pixel formats of surfaces and display modes.
    /// </summary>
    public enum SurfaceFormat
    {
        Color = 1
    }
}
