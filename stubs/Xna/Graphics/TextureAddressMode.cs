// Stand-in for the XNA Framework 3.1 (the game's host): texture addressing.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// How texture coordinates outside 0..1 are treated.
    /// </summary>
    public enum TextureAddressMode
    {
        Wrap = 1
    }
}
