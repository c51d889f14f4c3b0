/*
 * Holds the data for an on-screen prompt: the owning screen, up to three pieces of text and one or
 * two gamepad buttons placed between them. Every constructor chains to the parameterless one, so
 * type starts as Regular.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Screen;

namespace ObdaRix.Graphics
{
    public class ActionPrompt
    {
        public GameScreen owner;
        public string textLeft = "";
        public string textMiddle = "";
        public string textRight = "";
        public PromptType type;
        public Buttons controlLeft;
        public Buttons controlRight;
        /// <summary>
        /// Set to true only by the six-argument constructor; the other constructors leave
        /// controlRight at its default value and textMiddle empty.
        /// </summary>
        public bool twoControls = false;

        public ActionPrompt()
        {
            type = PromptType.Regular;
        }

        public ActionPrompt(GameScreen _owner, string text)
            : this()
        {
            owner = _owner;
            // A text-only prompt keeps its whole text in textLeft and sets no control.
            textLeft = text;
        }

        public ActionPrompt(GameScreen _owner, string _textLeft, Buttons _control, string _textRight)
            : this()
        {
            owner = _owner;
            textLeft = _textLeft;
            textRight = _textRight;

            controlLeft = _control;
        }

        public ActionPrompt(GameScreen _owner, string _textLeft, Buttons _controlLeft, string _textMiddle, Buttons _controlRight, string _textRight)
            : this()
        {
            owner = _owner;
            textLeft = _textLeft;
            textMiddle = _textMiddle;
            textRight = _textRight;

            controlLeft = _controlLeft;
            controlRight = _controlRight;

            twoControls = true;
        }
    }
}
