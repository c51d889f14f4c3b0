// Stand-in for the XNA Framework 3.1 (the game's host): a cube-map texture.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A cube-map texture (six square faces); blank.
    /// </summary>
    public class TextureCube : Texture
    {
        internal TextureCube(string name)
        {
            this.name = name;
        }
    }
}
