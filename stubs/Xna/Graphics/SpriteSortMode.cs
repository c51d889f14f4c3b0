// Stand-in for the XNA Framework 3.1 (the game's host): sprite sorting.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// How SpriteBatch orders its sprites.
    /// </summary>
    public enum SpriteSortMode
    {
        Deferred = 0,
        BackToFront = 3
    }
}
