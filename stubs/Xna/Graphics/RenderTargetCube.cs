// Stand-in for the XNA Framework 3.1 (the game's host): a cube-map render target.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A cube-map surface to draw into face by face; GetTexture gives its (blank) cube texture.
    /// </summary>
    public class RenderTargetCube : RenderTarget
    {
        private readonly TextureCube texture;

        public RenderTargetCube(GraphicsDevice graphicsDevice, int size, int numberLevels, SurfaceFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
            : base(size, size)
        {
            texture = new TextureCube("RenderTargetCube");
        }

        public TextureCube GetTexture()
        {
            return texture;
        }
    }
}
