// Stand-in for the XNA Framework 3.1 (the game's host): the base of all textures.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Base of the texture types; what effect parameters take.
    /// </summary>
    public abstract class Texture : GraphicsResource
    {
        /// <summary>
        /// The asset name the ContentManager loaded it as, or the kind of target that made it; null otherwise.
        /// </summary>
        internal string name;
    }
}
