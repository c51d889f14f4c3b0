// Stand-in for the XNA Framework 3.1 (the game's host): a 2D render target.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A 2D surface to draw into; GetTexture gives its (blank) texture.
    /// </summary>
    public class RenderTarget2D : RenderTarget
    {
        private readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
            : base(width, height)
        {
            texture = new Texture2D(width, height, "RenderTarget2D");
        }

        public Texture2D GetTexture()
        {
            return texture;
        }
    }
}
