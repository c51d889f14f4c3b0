// Stand-in for the XNA Framework 3.1 (the game's host): the game's window, here the terminal.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The window the game shows in.
    /// </summary>
    public abstract class GameWindow
    {
        public abstract Rectangle ClientBounds { get; }

        public abstract IntPtr Handle { get; }

        public string Title { get; set; }
    }

    /// <summary>
    /// The terminal the game runs in, standing for a 1280x720 window without a native handle.
    /// </summary>
    internal class TerminalGameWindow : GameWindow
    {
        public override Rectangle ClientBounds
        {
            get { return new Rectangle(0, 0, 1280, 720); }
        }

        public override IntPtr Handle
        {
            get { return IntPtr.Zero; }
        }
    }
}
