/*
 * Adds a blink rate and colour to a prompt. Each constructor runs the matching base constructor,
 * which sets type to Regular, and then overwrites type with Blinking, so that assignment has to
 * stay after the base call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Screen;

namespace ObdaRix.Graphics
{
    public class ActionPromptBlinking : ActionPrompt
    {
        public float blinkRate;
        public Color blinkColor;

        public ActionPromptBlinking(GameScreen _owner, string _textLeft, Buttons _control, string _textRight, float _blinkRate, Color color)
            : base(_owner, _textLeft, _control, _textRight)
        {
            // The single-control form leaves twoControls false, as the chained base constructor
            // does.
            type = PromptType.Blinking;

            blinkRate = _blinkRate;
            blinkColor = color;
        }

        public ActionPromptBlinking(GameScreen _owner, string _textLeft, Buttons _controlLeft, string _textMiddle, Buttons _controlRight, string _textRight, float _blinkRate, Color color)
            : base(_owner, _textLeft, _controlLeft, _textMiddle, _controlRight, _textRight)
        {
            type = PromptType.Blinking;

            blinkRate = _blinkRate;
            blinkColor = color;
        }
    }
}
