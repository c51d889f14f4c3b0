// Stand-in for the XNA Framework 3.1 (the game's host): the MathHelper constants and scalar helpers.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Common constants and scalar maths, as XNA defines them.
    /// </summary>
    public static class MathHelper
    {
        public const float PiOver2 = (float)(Math.PI / 2.0);
        public const float PiOver4 = (float)(Math.PI / 4.0);
        public const float TwoPi = (float)(Math.PI * 2.0);

        /// <summary>
        /// Limits value to [min, max]; min wins when min is greater than max.
        /// </summary>
        public static float Clamp(float value, float min, float max)
        {
            value = (value > max) ? max : value;
            value = (value < min) ? min : value;
            return value;
        }

        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }

        public static float ToRadians(float degrees)
        {
            return degrees * (float)(Math.PI / 180.0);
        }
    }
}
