// Stand-in for the XNA Framework 3.1 (the game's host): the base of render targets.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A surface the device can draw into instead of the back buffer.
    /// </summary>
    public abstract class RenderTarget : GraphicsResource
    {
        internal readonly int width;
        internal readonly int height;

        internal RenderTarget(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
