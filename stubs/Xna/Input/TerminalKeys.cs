// Stand-in for the XNA Framework 3.1 (the game's host): the keys typed in the terminal that runs the game.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Reads the terminal's keys without blocking. A terminal reports no key releases, only presses
    /// and their repeats, so a key counts as held from when it is read until HoldTime after its
    /// last repeat. Nothing is read when standard input is not a terminal.
    /// </summary>
    internal static class TerminalKeys
    {
        private static readonly TimeSpan HoldTime = TimeSpan.FromSeconds(0.25);

        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static readonly Dictionary<ConsoleKey, TimeSpan> lastRead = new Dictionary<ConsoleKey, TimeSpan>();

        /// <summary>
        /// Reads every key waiting. X unplugs or plugs back gamepad one when it is first pressed,
        /// not on its repeats.
        /// </summary>
        internal static void Read()
        {
            if (Console.IsInputRedirected)
                return;

            while (Console.KeyAvailable)
            {
                ConsoleKey key = Console.ReadKey(true).Key;

                if (key == ConsoleKey.X && !IsHeld(ConsoleKey.X))
                    GamePad.TogglePadOne();

                lastRead[key] = clock.Elapsed;
            }
        }

        internal static bool IsHeld(ConsoleKey key)
        {
            TimeSpan time;
            return lastRead.TryGetValue(key, out time) && clock.Elapsed - time <= HoldTime;
        }
    }
}
