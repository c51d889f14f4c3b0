// Stand-in for the XNA Framework 3.1 (the game's host): how far a gamepad's two triggers are pulled.
using System;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Trigger positions from 0 (released) to 1 (pulled all the way).
    /// </summary>
    public struct GamePadTriggers
    {
        private float left;
        private float right;

        internal GamePadTriggers(float leftTrigger, float rightTrigger)
        {
            left = Math.Clamp(leftTrigger, 0f, 1f);
            right = Math.Clamp(rightTrigger, 0f, 1f);
        }

        public float Left
        {
            get { return left; }
        }

        public float Right
        {
            get { return right; }
        }
    }
}
