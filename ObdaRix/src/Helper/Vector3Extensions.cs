using System;
using Microsoft.Xna.Framework;

namespace ObdaRix.Helper
{
	/// <summary>
	/// Specifies a set of methods as extension methods of the Vector3 class.
	/// </summary>
	/// <remarks>
	/// USAGE
	/// 
	/// The extension methods defined here are accessible by simply including a
	/// using directive for this class in any source file. For example:
	/// 
	/// using Microsoft.Xna.Framework;	// this is required! 
	/// using MyNamespace;				// for Vector3Extensions
	/// 
	/// Now you have access to the extension methods of this class.
	/// </remarks>
	public static class Vector3Extensions
	{
		/// <summary>
		/// Converts a Vector3 to a Vector2 by excluding the Z component.
		/// </summary>
		/// <param name="v">Vector to convert.</param>
		/// <returns>A Vector2 with only x and y  coordinates.</returns>
        public static Vector2 ToVector2(this Vector3 v)
        {
            return new Vector2(v.X, v.Y);
        }

        public static Vector3 ToIntVector(this Vector3 v)
        {
            // Each component truncates toward zero, not down.
            return new Vector3((int)v.X, (int)v.Y, (int)v.Z);
        }

        public static Vector3 GetNormalized(this Vector3 v)
        {
            return Vector3.Normalize(v);
        }

        /// <summary>
        /// Will return the normalized vector of a vector. If NaN result, the vector safeVector is returned instead.
        /// </summary>
        /// <param name="v">Vector to normalize.</param>
        /// <param name="safeVector">If NaN result, this vector is returned.</param>
        /// <returns>The normalized vector of a vector. If NaN result, the vector safeVector is returned instead.</returns>
        public static Vector3 GetNormalizedSafe(this Vector3 v, Vector3 safeVector)
        {
            // Normalising (0, 0, 0) divides by zero length and yields NaN, which IsValid rejects.
            Vector3 result = Vector3.Normalize(v);
            if (!result.IsValid())
            {
                result = safeVector;
            }
            return result;
        }

        public static bool IsValid(this Vector3 v)
        {
            return !(float.IsNaN(v.X) || float.IsNaN(v.Y) || float.IsNaN(v.Z) ||
                float.IsInfinity(v.X) || float.IsInfinity(v.Y) || float.IsInfinity(v.Z));
        }
	}
}
