// Stand-in for the XNA Framework 3.1 (the game's host): the 4x4 matrix (row vectors, right-handed).
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using NumericsMatrix = System.Numerics.Matrix4x4;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A 4x4 matrix used with row vectors (v' = v * M), translation in M41..M43, as in XNA.
    /// System.Numerics.Matrix4x4 has the same layout and conventions and does the work.
    /// <c>new Matrix()</c> is all zeros.
    /// </summary>
    public struct Matrix
    {
        public float M11;
        public float M12;
        public float M13;
        public float M14;
        public float M21;
        public float M22;
        public float M23;
        public float M24;
        public float M31;
        public float M32;
        public float M33;
        public float M34;
        public float M41;
        public float M42;
        public float M43;
        public float M44;

        public static Matrix Identity
        {
            get { return FromNumerics(NumericsMatrix.Identity); }
        }

        /// <summary>
        /// The first row.
        /// </summary>
        [XmlIgnore]
        public Vector3 Right
        {
            get { return new Vector3(M11, M12, M13); }
            set
            {
                M11 = value.X;
                M12 = value.Y;
                M13 = value.Z;
            }
        }

        /// <summary>
        /// The second row.
        /// </summary>
        [XmlIgnore]
        public Vector3 Up
        {
            get { return new Vector3(M21, M22, M23); }
            set
            {
                M21 = value.X;
                M22 = value.Y;
                M23 = value.Z;
            }
        }

        /// <summary>
        /// The third row negated.
        /// </summary>
        [XmlIgnore]
        public Vector3 Forward
        {
            get { return new Vector3(-M31, -M32, -M33); }
            set
            {
                M31 = -value.X;
                M32 = -value.Y;
                M33 = -value.Z;
            }
        }

        /// <summary>
        /// The fourth row.
        /// </summary>
        [XmlIgnore]
        public Vector3 Translation
        {
            get { return new Vector3(M41, M42, M43); }
            set
            {
                M41 = value.X;
                M42 = value.Y;
                M43 = value.Z;
            }
        }

        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle)
        {
            return FromNumerics(NumericsMatrix.CreateFromAxisAngle(axis.ToNumerics(), angle));
        }

        public static Matrix CreateFromQuaternion(Quaternion quaternion)
        {
            return FromNumerics(NumericsMatrix.CreateFromQuaternion(quaternion.ToNumerics()));
        }

        /// <summary>
        /// Right-handed view matrix: the camera looks down its -Z axis.
        /// </summary>
        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return FromNumerics(NumericsMatrix.CreateLookAt(cameraPosition.ToNumerics(), cameraTarget.ToNumerics(), cameraUpVector.ToNumerics()));
        }

        /// <summary>
        /// Right-handed perspective projection mapping depth to [0, 1].
        /// </summary>
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            return FromNumerics(NumericsMatrix.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }

        public static Matrix CreateRotationX(float radians)
        {
            return FromNumerics(NumericsMatrix.CreateRotationX(radians));
        }

        public static Matrix CreateRotationY(float radians)
        {
            return FromNumerics(NumericsMatrix.CreateRotationY(radians));
        }

        public static Matrix CreateRotationZ(float radians)
        {
            return FromNumerics(NumericsMatrix.CreateRotationZ(radians));
        }

        public static Matrix CreateScale(float scale)
        {
            return FromNumerics(NumericsMatrix.CreateScale(scale));
        }

        public static Matrix CreateTranslation(Vector3 position)
        {
            return FromNumerics(NumericsMatrix.CreateTranslation(position.ToNumerics()));
        }

        public static Matrix CreateTranslation(float xPosition, float yPosition, float zPosition)
        {
            return FromNumerics(NumericsMatrix.CreateTranslation(xPosition, yPosition, zPosition));
        }

        /// <summary>
        /// World matrix at position whose Forward is forward and whose Up is up made orthogonal to it.
        /// </summary>
        public static Matrix CreateWorld(Vector3 position, Vector3 forward, Vector3 up)
        {
            return FromNumerics(NumericsMatrix.CreateWorld(position.ToNumerics(), forward.ToNumerics(), up.ToNumerics()));
        }

        /// <summary>
        /// The inverse; a singular matrix gives non-finite values.
        /// </summary>
        public static Matrix Invert(Matrix matrix)
        {
            NumericsMatrix result;
            NumericsMatrix.Invert(matrix.ToNumerics(), out result);
            return FromNumerics(result);
        }

        public static Matrix Transpose(Matrix matrix)
        {
            return FromNumerics(NumericsMatrix.Transpose(matrix.ToNumerics()));
        }

        /// <summary>
        /// matrix1 then matrix2: v * (matrix1 * matrix2) = (v * matrix1) * matrix2.
        /// </summary>
        public static Matrix operator *(Matrix matrix1, Matrix matrix2)
        {
            return FromNumerics(matrix1.ToNumerics() * matrix2.ToNumerics());
        }

        internal NumericsMatrix ToNumerics()
        {
            return Unsafe.As<Matrix, NumericsMatrix>(ref this);
        }

        internal static Matrix FromNumerics(NumericsMatrix value)
        {
            return Unsafe.As<NumericsMatrix, Matrix>(ref value);
        }
    }
}
