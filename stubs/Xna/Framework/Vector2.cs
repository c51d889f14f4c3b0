// Stand-in for the XNA Framework 3.1 (the game's host): the two-component vector.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A two-component vector with public fields, computed as XNA computes it.
    /// </summary>
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public static Vector2 One
        {
            get { return new Vector2(1f, 1f); }
        }

        public static Vector2 UnitX
        {
            get { return new Vector2(1f, 0f); }
        }

        public static Vector2 UnitY
        {
            get { return new Vector2(0f, 1f); }
        }

        public float LengthSquared()
        {
            return X * X + Y * Y;
        }

        /// <summary>
        /// Limits each component to [min, max]; min wins when min is greater than max.
        /// </summary>
        public static Vector2 Clamp(Vector2 value1, Vector2 min, Vector2 max)
        {
            return new Vector2(MathHelper.Clamp(value1.X, min.X, max.X), MathHelper.Clamp(value1.Y, min.Y, max.Y));
        }

        /// <summary>
        /// Unit vector of the same direction; a zero vector gives NaN components.
        /// </summary>
        public static Vector2 Normalize(Vector2 value)
        {
            float scale = 1f / (float)Math.Sqrt(value.X * value.X + value.Y * value.Y);
            return new Vector2(value.X * scale, value.Y * scale);
        }

        public static Vector2 operator +(Vector2 value1, Vector2 value2)
        {
            return new Vector2(value1.X + value2.X, value1.Y + value2.Y);
        }

        public static Vector2 operator -(Vector2 value1, Vector2 value2)
        {
            return new Vector2(value1.X - value2.X, value1.Y - value2.Y);
        }

        public static Vector2 operator /(Vector2 value1, float divider)
        {
            float scale = 1f / divider;
            return new Vector2(value1.X * scale, value1.Y * scale);
        }

        public override string ToString()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            return string.Format(culture, "{{X:{0} Y:{1}}}", X, Y);
        }
    }
}
