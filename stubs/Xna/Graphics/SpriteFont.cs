// Stand-in for the XNA Framework 3.1 (the game's host): a font whose text size is measured from the text.
using System;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A font in which every character is CharacterWidth wide plus Spacing, and every line is LineHeight high.
    /// </summary>
    public class SpriteFont
    {
        internal const float CharacterWidth = 12f;
        internal const float LineHeight = 24f;

        internal SpriteFont()
        {
        }

        /// <summary>
        /// Extra width added to every character.
        /// </summary>
        public float Spacing { get; set; }

        public Vector2 MeasureString(string text)
        {
            return Measure(text);
        }

        public Vector2 MeasureString(StringBuilder text)
        {
            return Measure(text.ToString());
        }

        /// <summary>
        /// Width: (CharacterWidth + Spacing) times the longest line's length; height: LineHeight times
        /// the number of lines; empty text measures zero.
        /// </summary>
        private Vector2 Measure(string text)
        {
            if (text.Length == 0)
                return Vector2.Zero;
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.TrimEnd('\r').Length);
            return new Vector2((CharacterWidth + Spacing) * longest, LineHeight * lines.Length);
        }
    }
}
