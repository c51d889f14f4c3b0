// Stand-in for the XNA Framework 3.1 (the game's host): the positions of a gamepad's two sticks.

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Stick positions, each axis from -1 to 1; up is positive Y.
    /// </summary>
    public struct GamePadThumbSticks
    {
        private Vector2 left;
        private Vector2 right;

        internal GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            left = Vector2.Clamp(leftThumbstick, new Vector2(-1f, -1f), Vector2.One);
            right = Vector2.Clamp(rightThumbstick, new Vector2(-1f, -1f), Vector2.One);
        }

        public Vector2 Left
        {
            get { return left; }
        }

        public Vector2 Right
        {
            get { return right; }
        }
    }
}
