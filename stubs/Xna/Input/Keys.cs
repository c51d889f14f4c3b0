// Stand-in for the XNA Framework 3.1 (the game's host): keyboard keys.

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Keyboard keys, with XNA's values. Back is the key the terminal's Backspace reports.
    /// </summary>
    public enum Keys
    {
        Back = 8,
        Enter = 13,
        Escape = 27,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        A = 65,
        B = 66,
    }
}
