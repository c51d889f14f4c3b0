// Stand-in for the XNA Framework 3.1 (the game's host): the sampling settings of one texture stage.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// How one texture stage samples; keeps its settings.
    /// </summary>
    public class SamplerState
    {
        internal SamplerState()
        {
        }

        public TextureAddressMode AddressU { get; set; }

        public TextureAddressMode AddressV { get; set; }
    }
}
