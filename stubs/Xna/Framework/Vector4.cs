// Stand-in for the XNA Framework 3.1 (the game's host): the four-component vector.
using System.Runtime.CompilerServices;
using NumericsVector4 = System.Numerics.Vector4;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A four-component vector with public fields.
    /// </summary>
    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(Vector3 value, float w)
        {
            X = value.X;
            Y = value.Y;
            Z = value.Z;
            W = w;
        }

        /// <summary>
        /// Transforms a row vector: vector * matrix.
        /// </summary>
        public static Vector4 Transform(Vector4 vector, Matrix matrix)
        {
            NumericsVector4 result = NumericsVector4.Transform(Unsafe.As<Vector4, NumericsVector4>(ref vector), matrix.ToNumerics());
            return Unsafe.As<NumericsVector4, Vector4>(ref result);
        }

        public static Vector4 operator *(Vector4 value1, float scaleFactor)
        {
            value1.X *= scaleFactor;
            value1.Y *= scaleFactor;
            value1.Z *= scaleFactor;
            value1.W *= scaleFactor;
            return value1;
        }
    }
}
