// Stand-in for the XNA Framework 3.1 (the game's host): whether SpriteBatch restores the device state.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Whether SpriteBatch saves and restores the device state.
    /// </summary>
    public enum SaveStateMode
    {
        None = 0
    }
}
