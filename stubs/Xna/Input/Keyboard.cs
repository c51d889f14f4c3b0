// Stand-in for the XNA Framework 3.1 (the game's host): the keyboard, read from the terminal.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Reports the terminal's Enter, Backspace (as Back) and arrow keys.
    /// </summary>
    public static class Keyboard
    {
        private static readonly ConsoleKey[] terminalKeys =
        {
            ConsoleKey.Enter, ConsoleKey.Backspace,
            ConsoleKey.UpArrow, ConsoleKey.DownArrow, ConsoleKey.LeftArrow, ConsoleKey.RightArrow,
        };
        private static readonly Keys[] keys =
        {
            Keys.Enter, Keys.Back,
            Keys.Up, Keys.Down, Keys.Left, Keys.Right,
        };

        public static KeyboardState GetState()
        {
            TerminalKeys.Read();

            List<Keys> pressed = new List<Keys>();
            for (int i = 0; i < terminalKeys.Length; i++)
            {
                if (TerminalKeys.IsHeld(terminalKeys[i]))
                    pressed.Add(keys[i]);
            }
            return new KeyboardState(pressed.ToArray());
        }
    }
}
