// Stand-in for the XNA Framework 3.1 (the game's host): the rotation quaternion.
using System.Runtime.CompilerServices;
using NumericsQuaternion = System.Numerics.Quaternion;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A rotation quaternion with public fields; System.Numerics.Quaternion has the same layout and
    /// conventions and does the work.
    /// </summary>
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public static Quaternion Identity
        {
            get { return FromNumerics(NumericsQuaternion.Identity); }
        }

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
        {
            return FromNumerics(NumericsQuaternion.CreateFromAxisAngle(axis.ToNumerics(), angle));
        }

        public static Quaternion CreateFromRotationMatrix(Matrix matrix)
        {
            return FromNumerics(NumericsQuaternion.CreateFromRotationMatrix(matrix.ToNumerics()));
        }

        /// <summary>
        /// Roll about Z, then pitch about X, then yaw about Y.
        /// </summary>
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            return FromNumerics(NumericsQuaternion.CreateFromYawPitchRoll(yaw, pitch, roll));
        }

        public static void Slerp(ref Quaternion quaternion1, ref Quaternion quaternion2, float amount, out Quaternion result)
        {
            result = FromNumerics(NumericsQuaternion.Slerp(quaternion1.ToNumerics(), quaternion2.ToNumerics(), amount));
        }

        /// <summary>
        /// The rotation quaternion2 followed by quaternion1.
        /// </summary>
        public static Quaternion operator *(Quaternion quaternion1, Quaternion quaternion2)
        {
            return FromNumerics(quaternion1.ToNumerics() * quaternion2.ToNumerics());
        }

        internal NumericsQuaternion ToNumerics()
        {
            return Unsafe.As<Quaternion, NumericsQuaternion>(ref this);
        }

        internal static Quaternion FromNumerics(NumericsQuaternion value)
        {
            return Unsafe.As<NumericsQuaternion, Quaternion>(ref value);
        }
    }
}
