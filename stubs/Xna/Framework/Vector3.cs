// Stand-in for the XNA Framework 3.1 (the game's host): the three-component vector.
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using NumericsVector3 = System.Numerics.Vector3;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A three-component vector with public fields, computed as XNA computes it (right-handed:
    /// Forward is -Z, Right is +X, Up is +Y).
    /// </summary>
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 Zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 One
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 UnitX
        {
            get { return new Vector3(1f, 0f, 0f); }
        }

        public static Vector3 UnitY
        {
            get { return new Vector3(0f, 1f, 0f); }
        }

        public static Vector3 UnitZ
        {
            get { return new Vector3(0f, 0f, 1f); }
        }

        public static Vector3 Up
        {
            get { return new Vector3(0f, 1f, 0f); }
        }

        public static Vector3 Down
        {
            get { return new Vector3(0f, -1f, 0f); }
        }

        public static Vector3 Right
        {
            get { return new Vector3(1f, 0f, 0f); }
        }

        public static Vector3 Left
        {
            get { return new Vector3(-1f, 0f, 0f); }
        }

        public static Vector3 Forward
        {
            get { return new Vector3(0f, 0f, -1f); }
        }

        public static Vector3 Backward
        {
            get { return new Vector3(0f, 0f, 1f); }
        }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        public float LengthSquared()
        {
            return X * X + Y * Y + Z * Z;
        }

        /// <summary>
        /// Scales this vector to unit length; a zero vector becomes NaN.
        /// </summary>
        public void Normalize()
        {
            float scale = 1f / (float)Math.Sqrt(X * X + Y * Y + Z * Z);
            X *= scale;
            Y *= scale;
            Z *= scale;
        }

        /// <summary>
        /// Unit vector of the same direction; a zero vector gives NaN components.
        /// </summary>
        public static Vector3 Normalize(Vector3 value)
        {
            value.Normalize();
            return value;
        }

        public static float Dot(Vector3 vector1, Vector3 vector2)
        {
            return vector1.X * vector2.X + vector1.Y * vector2.Y + vector1.Z * vector2.Z;
        }

        public static Vector3 Cross(Vector3 vector1, Vector3 vector2)
        {
            return new Vector3(
                vector1.Y * vector2.Z - vector1.Z * vector2.Y,
                vector1.Z * vector2.X - vector1.X * vector2.Z,
                vector1.X * vector2.Y - vector1.Y * vector2.X);
        }

        public static Vector3 Lerp(Vector3 value1, Vector3 value2, float amount)
        {
            Vector3 result;
            Lerp(ref value1, ref value2, amount, out result);
            return result;
        }

        public static void Lerp(ref Vector3 value1, ref Vector3 value2, float amount, out Vector3 result)
        {
            result = new Vector3(
                value1.X + (value2.X - value1.X) * amount,
                value1.Y + (value2.Y - value1.Y) * amount,
                value1.Z + (value2.Z - value1.Z) * amount);
        }

        /// <summary>
        /// Transforms a position as a row vector: position * matrix, translation included.
        /// </summary>
        public static Vector3 Transform(Vector3 position, Matrix matrix)
        {
            return FromNumerics(NumericsVector3.Transform(position.ToNumerics(), matrix.ToNumerics()));
        }

        /// <summary>
        /// Rotates a vector by a quaternion.
        /// </summary>
        public static Vector3 Transform(Vector3 value, Quaternion rotation)
        {
            return FromNumerics(NumericsVector3.Transform(value.ToNumerics(), rotation.ToNumerics()));
        }

        public static Vector3 operator +(Vector3 value1, Vector3 value2)
        {
            return new Vector3(value1.X + value2.X, value1.Y + value2.Y, value1.Z + value2.Z);
        }

        public static Vector3 operator -(Vector3 value)
        {
            return new Vector3(-value.X, -value.Y, -value.Z);
        }

        public static Vector3 operator -(Vector3 value1, Vector3 value2)
        {
            return new Vector3(value1.X - value2.X, value1.Y - value2.Y, value1.Z - value2.Z);
        }

        public static Vector3 operator *(Vector3 value1, Vector3 value2)
        {
            return new Vector3(value1.X * value2.X, value1.Y * value2.Y, value1.Z * value2.Z);
        }

        public static Vector3 operator *(Vector3 value, float scaleFactor)
        {
            return new Vector3(value.X * scaleFactor, value.Y * scaleFactor, value.Z * scaleFactor);
        }

        public static Vector3 operator *(float scaleFactor, Vector3 value)
        {
            return new Vector3(value.X * scaleFactor, value.Y * scaleFactor, value.Z * scaleFactor);
        }

        public static Vector3 operator /(Vector3 value, float divider)
        {
            float scale = 1f / divider;
            return new Vector3(value.X * scale, value.Y * scale, value.Z * scale);
        }

        /// <summary>
        /// Exact component-wise equality.
        /// </summary>
        public static bool operator ==(Vector3 value1, Vector3 value2)
        {
            return value1.X == value2.X && value1.Y == value2.Y && value1.Z == value2.Z;
        }

        public static bool operator !=(Vector3 value1, Vector3 value2)
        {
            return !(value1 == value2);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3 && this == (Vector3)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() + Y.GetHashCode() + Z.GetHashCode();
        }

        public override string ToString()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            return string.Format(culture, "{{X:{0} Y:{1} Z:{2}}}", X, Y, Z);
        }

        /// <summary>
        /// Not an XNA member: Unsafe.As reinterprets this struct's three floats in place as a
        /// System.Numerics.Vector3, which holds only while both structs keep X, Y and Z as their
        /// only fields, in that order; the Transform overloads above route their math through this
        /// and FromNumerics.
        /// </summary>
        internal NumericsVector3 ToNumerics()
        {
            return Unsafe.As<Vector3, NumericsVector3>(ref this);
        }

        /// <summary>
        /// Not an XNA member either: the same reinterpretation in the other direction, so a
        /// System.Numerics result comes back without copying field by field.
        /// </summary>
        internal static Vector3 FromNumerics(NumericsVector3 value)
        {
            return Unsafe.As<NumericsVector3, Vector3>(ref value);
        }
    }
}
