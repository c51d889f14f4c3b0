// Stand-in for the XNA Framework 3.1 (the game's host): a mouse that stays still at the window centre.
using System;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// The pointer rests at the centre of the 1280x720 window with no button down.
    /// </summary>
    public static class Mouse
    {
        private const int CentreX = 640;
        private const int CentreY = 360;

        public static IntPtr WindowHandle { get; set; }

        public static MouseState GetState()
        {
            return new MouseState(CentreX, CentreY);
        }

        /// <summary>
        /// Does nothing: the pointer does not move.
        /// </summary>
        public static void SetPosition(int x, int y)
        {
        }
    }
}
