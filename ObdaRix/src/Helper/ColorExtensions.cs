/*
 * Scales a colour's RGB by a factor. The result is opaque, so the input alpha is not kept.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Helper
{
    public static class ColorExtensions
    {
        public static Color Multiply(this Color color, float amount)
        {
            // Dividing by 255 turns each channel into the 0–1 range that the float constructor
            // expects.
            return new Color(color.R * amount / 255, color.G * amount / 255, color.B * amount / 255);
        }
    }
}
