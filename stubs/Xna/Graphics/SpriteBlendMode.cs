// Stand-in for the XNA Framework 3.1 (the game's host): how sprites are blended.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// How SpriteBatch blends sprites.
    /// </summary>
    public enum SpriteBlendMode
    {
        AlphaBlend = 1
    }
}
