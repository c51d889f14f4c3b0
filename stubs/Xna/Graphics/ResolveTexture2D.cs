// Stand-in for the XNA Framework 3.1 (the game's host): a texture the back buffer is copied into.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A 2D texture that GraphicsDevice.ResolveBackBuffer fills; nothing is drawn, so it stays blank.
    /// </summary>
    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(width, height, null)
        {
        }
    }
}
