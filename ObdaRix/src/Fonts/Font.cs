using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ObdaRix.Fonts
{
    /// <summary>
    /// This class stores a font and some extra settings
    /// </summary>
    public class Font
    {
        private SpriteFont font;
        private string name;
        private float height;

        /// <summary>
        /// SpriteFont
        /// </summary>
        public SpriteFont SpriteFont { get { return font; } }

        /// <summary>
        /// Name of the font (this should be unique)
        /// </summary>
        public string Name { get { return name; } }

        /// <summary>
        /// Height of the font
        /// </summary>
        public float Height { get { return height; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_font">SpriteFont</param>
        /// <param name="_name">Name of the font</param>
        /// <param name="spacing">Spacing of the font</param>
        public Font(SpriteFont _font, string _name, float spacing)
        {
            font = _font;
            name = _name;
            // This changes the shared SpriteFont object, so every Font wrapping the same
            // SpriteFont ends up with the last spacing set.
            font.Spacing = spacing;
            // Line height is taken from one capital letter, measured after the spacing is applied.
            height = font.MeasureString("A").Y;
        }
    }
}
