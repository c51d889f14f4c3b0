// Stand-in for the XNA Framework 3.1 (the game's host): what the graphics hardware can do.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The capabilities of the one adapter: shader model 3.0, points up to 256 pixels.
    /// </summary>
    public class GraphicsDeviceCapabilities
    {
        internal GraphicsDeviceCapabilities()
        {
        }

        public ShaderProfile MaxPixelShaderProfile
        {
            get { return ShaderProfile.PS_3_0; }
        }

        public float MaxPointSize
        {
            get { return 256f; }
        }
    }
}
