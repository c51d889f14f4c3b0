using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix_Data;
using Range = ObdaRix_Data.Range;

namespace ObdaRix.Helper
{
    /// <summary>
    /// Extensions that allow you to get one of the ranges
    /// </summary>
    public static class RangeExtensions
    {
        /// <summary>
        /// Will get the the next value in the range
        /// </summary>
        /// <param name="range">Range to extend.</param>
        /// <returns>The next value in the range.</returns>
        public static float Next(this Range range)
        {
            // Uniform between min and max; min greater than max still works and just flips the
            // order.
            return MathHelper.Lerp(range.min, range.max, (float)GameCore.Random.NextDouble());
        }

        /// <summary>
        /// Packs the range into a vector
        /// </summary>
        /// <param name="range">Range to extend.</param>
        /// <returns>A vector of (min, max).</returns>
        public static Vector2 ToVector2(this Range range)
        {
            return new Vector2(range.min, range.max);
        }

        /// <summary>
        /// Will tell whether both ends of the range are zero
        /// </summary>
        /// <param name="range">Range to extend.</param>
        /// <returns>True if min and max are both zero.</returns>
        public static bool IsZero(this Range range)
        {
            return range.min == 0 && range.max == 0;
        }
    }

    /// <summary>
    /// Extensions that allow you to get one of the ranges
    /// </summary>
    public static class PositiveRangeExtensions
    {
        /// <summary>
        /// Will get the the next value in the range
        /// </summary>
        /// <param name="range">Range to extend.</param>
        /// <returns>The next value in the range.</returns>
        public static float Next(this PositiveRange range)
        {
            return MathHelper.Lerp(range.min, range.max, (float)GameCore.Random.NextDouble());
        }
    }

    /// <summary>
    /// Extensions that allow you to get one of the ranges
    /// </summary>
    public static class NonNegativeRangeExtensions
    {
        /// <summary>
        /// Will get the the next value in the range
        /// </summary>
        /// <param name="range">Range to extend.</param>
        /// <returns>The next value in the range.</returns>
        public static float Next(this NonNegativeRange range)
        {
            return MathHelper.Lerp(range.min, range.max, (float)GameCore.Random.NextDouble());
        }
    }

    /// <summary>
    /// Extensions that allow you to get one of the ranges
    /// </summary>
    public static class ColorRangeExtensions
    {
        /// <summary>
        /// Will get the the next value in the range
        /// </summary>
        /// <param name="range">Range to extend.</param>
        /// <returns>The next value in the range.</returns>
        public static Color Next(this ColorRange range)
        {
            // Colour components are interpolated together with one random factor, so the result
            // lies on the line between the two colours.
            return Color.Lerp(range.min, range.max, (float)GameCore.Random.NextDouble());
        }
    }

    /// <summary>
    /// Extensions that allow you to get one of the ranges
    /// </summary>
    public static class Vector3RangeExtensions
    {
        /// <summary>
        /// Will get the the next value in the range
        /// </summary>
        /// <param name="range">Range to extend.</param>
        /// <returns>The next value in the range.</returns>
        public static Vector3 Next(this Vector3Range range)
        {
            // Each axis draws its own random factor, so the result is anywhere in the box, not on
            // the min to max line.
            return new Vector3(
                MathHelper.Lerp(range.min.X, range.max.X, (float)GameCore.Random.NextDouble()),
                MathHelper.Lerp(range.min.Y, range.max.Y, (float)GameCore.Random.NextDouble()),
                MathHelper.Lerp(range.min.Z, range.max.Z, (float)GameCore.Random.NextDouble()));
        }
    }
}
