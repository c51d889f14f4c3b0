// Stand-in for the XNA Framework 3.1 (the game's host): one reading of the keyboard.
using System;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// The keys down at one moment. The default value has no key down.
    /// </summary>
    public struct KeyboardState
    {
        private Keys[] pressedKeys;

        internal KeyboardState(Keys[] keys)
        {
            pressedKeys = keys;
        }

        public bool IsKeyDown(Keys key)
        {
            return pressedKeys != null && Array.IndexOf(pressedKeys, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }
    }
}
