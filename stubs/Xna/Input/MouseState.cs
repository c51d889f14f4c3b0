// Stand-in for the XNA Framework 3.1 (the game's host): one reading of the mouse.

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Pointer position in window pixels and the two main buttons. The default value is at (0, 0)
    /// with both buttons released.
    /// </summary>
    public struct MouseState
    {
        private int x;
        private int y;
        private ButtonState leftButton;
        private ButtonState rightButton;

        internal MouseState(int x, int y)
        {
            this.x = x;
            this.y = y;
            leftButton = ButtonState.Released;
            rightButton = ButtonState.Released;
        }

        public int X
        {
            get { return x; }
        }

        public int Y
        {
            get { return y; }
        }

        public ButtonState LeftButton
        {
            get { return leftButton; }
        }

        public ButtonState RightButton
        {
            get { return rightButton; }
        }
    }
}
