// Stand-in for the XNA Framework 3.1 (the game's host): a message box in the terminal, answered with gamepad one.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Prints its title, text and numbered buttons. D-pad up and down move the focus, A picks the
    /// focused button, B closes the box without a choice. A and B act when let go, as the box
    /// keeps the press from the game, and only presses made after the box opened count.
    /// </summary>
    internal class MessageBoxResult : GuideResult
    {
        private readonly List<string> buttons;
        private int focus;
        private int? pickedButton;
        private GamePadState last;
        private Buttons pressed;

        internal MessageBoxResult(string title, string text, IEnumerable<string> buttons, int focusButton, AsyncCallback callback, object state)
            : base(callback, state)
        {
            this.buttons = new List<string>(buttons);
            focus = focusButton;
            last = GamePad.GetState(PlayerIndex.One);

            Console.WriteLine("[" + title + "]");
            Console.WriteLine(text);
            for (int i = 0; i < this.buttons.Count; i++)
                Console.WriteLine((i == focus ? "> " : "  ") + (i + 1) + ". " + this.buttons[i]);
            Console.WriteLine("(D-pad up/down moves, A picks, B closes)");
        }

        /// <summary>
        /// The index of the picked button, or null when the box was closed with B.
        /// </summary>
        internal int? PickedButton
        {
            get { return pickedButton; }
        }

        protected override void Poll()
        {
            GamePadState current = GamePad.GetState(PlayerIndex.One);

            if (IsPress(current, Buttons.DPadUp) && focus > 0)
                MoveFocus(focus - 1);
            else if (IsPress(current, Buttons.DPadDown) && focus < buttons.Count - 1)
                MoveFocus(focus + 1);

            if (IsPress(current, Buttons.A) || IsPress(current, Buttons.B))
                pressed = current.IsButtonDown(Buttons.A) ? Buttons.A : Buttons.B;
            else if (pressed != 0 && current.IsButtonUp(pressed))
            {
                if (pressed == Buttons.A)
                    pickedButton = focus;
                Complete(false);
            }

            last = current;
        }

        private bool IsPress(GamePadState current, Buttons button)
        {
            return current.IsButtonDown(button) && last.IsButtonUp(button);
        }

        private void MoveFocus(int button)
        {
            focus = button;
            Console.WriteLine("> " + (focus + 1) + ". " + buttons[focus]);
        }
    }
}
