// Stand-in for the XNA Framework 3.1 (the game's host): the key-framed curve, its loop and tangent kinds.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// How a Curve is evaluated before its first key (PreLoop) or after its last (PostLoop).
    /// </summary>
    public enum CurveLoopType
    {
        Constant = 0,
        Cycle = 1,
        CycleOffset = 2,
        Oscillate = 3,
        Linear = 4
    }

    /// <summary>
    /// How Curve.ComputeTangents sets the tangents of each key.
    /// </summary>
    public enum CurveTangent
    {
        Flat = 0,
        Linear = 1,
        Smooth = 2
    }

    /// <summary>
    /// A scalar curve through keys, Hermite-interpolated between neighbouring keys with the keys'
    /// tangents (per segment, the parameter running 0 to 1 across it).
    /// </summary>
    public class Curve
    {
        CurveKeyCollection keys = new CurveKeyCollection();

        public CurveKeyCollection Keys
        {
            get { return keys; }
        }

        public CurveLoopType PreLoop { get; set; }

        public CurveLoopType PostLoop { get; set; }

        /// <summary>
        /// Value at position: 0 with no keys, the key's value with one key, else interpolated
        /// between keys and continued outside them by PreLoop and PostLoop.
        /// </summary>
        public float Evaluate(float position)
        {
            if (keys.Count == 0)
                return 0f;
            if (keys.Count == 1)
                return keys[0].Value;

            CurveKey first = keys[0];
            CurveKey last = keys[keys.Count - 1];
            if (position < first.Position)
            {
                if (PreLoop == CurveLoopType.Constant)
                    return first.Value;
                if (PreLoop == CurveLoopType.Linear)
                    return first.Value - first.TangentIn * (first.Position - position);
                return EvaluateLooped(PreLoop, position, first, last);
            }
            if (position > last.Position)
            {
                if (PostLoop == CurveLoopType.Constant)
                    return last.Value;
                if (PostLoop == CurveLoopType.Linear)
                    return last.Value + last.TangentOut * (position - last.Position);
                return EvaluateLooped(PostLoop, position, first, last);
            }
            return EvaluateInside(position);
        }

        /// <summary>
        /// Cycle repeats the keys, CycleOffset repeats them shifted by last minus first value per
        /// cycle, Oscillate runs every odd cycle backwards.
        /// </summary>
        float EvaluateLooped(CurveLoopType loopType, float position, CurveKey first, CurveKey last)
        {
            float timeRange = last.Position - first.Position;
            float cycles = (position - first.Position) * (1f / timeRange);
            if (cycles < 0f)
                cycles--;
            int cycle = (int)cycles;
            float offset = position - (first.Position + cycle * timeRange);
            if (loopType == CurveLoopType.Oscillate && (cycle % 2) != 0)
                offset = timeRange - offset;

            float value = EvaluateInside(first.Position + offset);
            if (loopType == CurveLoopType.CycleOffset)
                value += (last.Value - first.Value) * cycle;
            return value;
        }

        /// <summary>
        /// Hermite interpolation on the segment that ends at the first key at or after position.
        /// </summary>
        float EvaluateInside(float position)
        {
            CurveKey start = keys[0];
            for (int i = 1; i < keys.Count; i++)
            {
                CurveKey end = keys[i];
                if (end.Position >= position)
                {
                    float t = (position - start.Position) / (end.Position - start.Position);
                    float t2 = t * t;
                    float t3 = t2 * t;
                    return start.Value * (2f * t3 - 3f * t2 + 1f)
                        + end.Value * (-2f * t3 + 3f * t2)
                        + start.TangentOut * (t3 - 2f * t2 + t)
                        + end.TangentIn * (t3 - t2);
                }
                start = end;
            }
            return 0f;
        }

        /// <summary>
        /// Sets both tangents of every key. Smooth takes the slope between the neighbouring keys,
        /// shared out by the lengths of the segments on either side; end keys use themselves as
        /// the missing neighbour.
        /// </summary>
        public void ComputeTangents(CurveTangent tangentType)
        {
            for (int i = 0; i < keys.Count; i++)
            {
                CurveKey key = keys[i];
                float previousPosition = key.Position;
                float previousValue = key.Value;
                float nextPosition = key.Position;
                float nextValue = key.Value;
                if (i > 0)
                {
                    previousPosition = keys[i - 1].Position;
                    previousValue = keys[i - 1].Value;
                }
                if (i + 1 < keys.Count)
                {
                    nextPosition = keys[i + 1].Position;
                    nextValue = keys[i + 1].Value;
                }

                float span = nextPosition - previousPosition;
                bool noSpan = Math.Abs(span) < float.Epsilon;
                switch (tangentType)
                {
                    case CurveTangent.Flat:
                        key.TangentIn = 0f;
                        key.TangentOut = 0f;
                        break;
                    case CurveTangent.Linear:
                        key.TangentIn = key.Value - previousValue;
                        key.TangentOut = nextValue - key.Value;
                        break;
                    case CurveTangent.Smooth:
                        key.TangentIn = noSpan ? 0f : (nextValue - previousValue) * ((key.Position - previousPosition) / span);
                        key.TangentOut = noSpan ? 0f : (nextValue - previousValue) * ((nextPosition - key.Position) / span);
                        break;
                }
            }
        }
    }
}
