// Stand-in for the XNA Framework 3.1 (the game's host): the keys of a Curve and their sorted collection.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A point on a Curve: a value at a position, with the tangents Curve.ComputeTangents sets.
    /// </summary>
    public class CurveKey
    {
        public CurveKey(float position, float value)
        {
            Position = position;
            Value = value;
        }

        internal float Position { get; private set; }

        internal float Value { get; private set; }

        internal float TangentIn { get; set; }

        internal float TangentOut { get; set; }
    }

    /// <summary>
    /// The keys of a Curve, kept sorted by position; a key added at a position already present
    /// goes after the keys there.
    /// </summary>
    public class CurveKeyCollection
    {
        List<CurveKey> keys = new List<CurveKey>();

        public int Count
        {
            get { return keys.Count; }
        }

        internal CurveKey this[int index]
        {
            get { return keys[index]; }
        }

        public void Add(CurveKey item)
        {
            int index = 0;
            while (index < keys.Count && keys[index].Position <= item.Position)
                index++;
            keys.Insert(index, item);
        }

        public void Clear()
        {
            keys.Clear();
        }
    }
}
