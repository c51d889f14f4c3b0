// Stand-in for the XNA Framework 3.1 (the game's host): whether a mouse button is down.

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// State of a mouse button.
    /// </summary>
    public enum ButtonState
    {
        Released = 0,
        Pressed = 1,
    }
}
