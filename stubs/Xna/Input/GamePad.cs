// Stand-in for the XNA Framework 3.1 (the game's host): the four gamepads; the terminal is gamepad one.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Gamepad one is driven by the terminal's keys (Enter A, Backspace B, arrows D-pad, WASD left
    /// stick, IJKL right stick, Space right trigger, E left trigger, P Start, Q Back, X unplugs or
    /// plugs it back). Gamepads two to four are disconnected. SetState and SetConnected let tests
    /// decide what a pad reports.
    /// </summary>
    public static class GamePad
    {
        private const int PadCount = 4;

        private static readonly ConsoleKey[] buttonKeys =
        {
            ConsoleKey.Enter, ConsoleKey.Backspace,
            ConsoleKey.UpArrow, ConsoleKey.DownArrow, ConsoleKey.LeftArrow, ConsoleKey.RightArrow,
            ConsoleKey.P, ConsoleKey.Q,
        };
        private static readonly Buttons[] keyButtons =
        {
            Buttons.A, Buttons.B,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight,
            Buttons.Start, Buttons.Back,
        };

        private static readonly bool[] connected = { true, false, false, false };
        private static readonly GamePadState?[] setStates = new GamePadState?[PadCount];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            TerminalKeys.Read();

            int index = (int)playerIndex;
            if (!connected[index])
                return new GamePadState();
            if (setStates[index].HasValue)
                return setStates[index].Value;
            if (playerIndex == PlayerIndex.One)
                return ReadTerminal();
            return new GamePadState(Vector2.Zero, Vector2.Zero, 0f, 0f);
        }

        /// <summary>
        /// Returns whether the pad is connected; no pad rumbles.
        /// </summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return connected[(int)playerIndex];
        }

        /// <summary>
        /// Test hook: the pad reports exactly this state, and counts as connected, until set again.
        /// </summary>
        public static void SetState(PlayerIndex index, GamePadState state)
        {
            setStates[(int)index] = state;
            connected[(int)index] = true;
        }

        /// <summary>
        /// Test hook: plugs a pad in or unplugs it. A disconnected pad reports the default state.
        /// </summary>
        public static void SetConnected(PlayerIndex index, bool connected)
        {
            GamePad.connected[(int)index] = connected;
        }

        internal static void TogglePadOne()
        {
            connected[0] = !connected[0];
        }

        private static GamePadState ReadTerminal()
        {
            List<Buttons> buttons = new List<Buttons>();
            for (int i = 0; i < buttonKeys.Length; i++)
            {
                if (TerminalKeys.IsHeld(buttonKeys[i]))
                    buttons.Add(keyButtons[i]);
            }

            return new GamePadState(
                ReadStick(ConsoleKey.W, ConsoleKey.S, ConsoleKey.A, ConsoleKey.D),
                ReadStick(ConsoleKey.I, ConsoleKey.K, ConsoleKey.J, ConsoleKey.L),
                TerminalKeys.IsHeld(ConsoleKey.E) ? 1f : 0f,
                TerminalKeys.IsHeld(ConsoleKey.Spacebar) ? 1f : 0f,
                buttons.ToArray());
        }

        /// <summary>
        /// A stick pushed all the way towards the held keys; diagonals keep length one.
        /// </summary>
        private static Vector2 ReadStick(ConsoleKey up, ConsoleKey down, ConsoleKey left, ConsoleKey right)
        {
            Vector2 stick = new Vector2(
                (TerminalKeys.IsHeld(right) ? 1f : 0f) - (TerminalKeys.IsHeld(left) ? 1f : 0f),
                (TerminalKeys.IsHeld(up) ? 1f : 0f) - (TerminalKeys.IsHeld(down) ? 1f : 0f));

            if (stick.LengthSquared() > 1f)
                stick = Vector2.Normalize(stick);
            return stick;
        }
    }
}
