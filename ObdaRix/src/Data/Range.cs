using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix_Data
{
    /// <summary>
    /// A range of floats from min to max.
    /// </summary>
    public struct Range
    {
        public float min;
        public float max;

        public Range(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    /// <summary>
    /// A range of positive floats from min to max.
    /// </summary>
    public struct PositiveRange
    {
        public float min;
        public float max;

        public PositiveRange(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    /// <summary>
    /// A range of floats that are zero or more, from min to max.
    /// </summary>
    public struct NonNegativeRange
    {
        public float min;
        public float max;
    }

    /// <summary>
    /// A range of colours from min to max.
    /// </summary>
    public struct ColorRange
    {
        public Color min;
        public Color max;
    }

    /// <summary>
    /// A box of vectors from min to max.
    /// </summary>
    public struct Vector3Range
    {
        public Vector3 min;
        public Vector3 max;
    }
}
