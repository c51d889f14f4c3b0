using System;
using Microsoft.Xna.Framework;

namespace ObdaRix.Helper
{
	/// <summary>
	/// Specifies a set of methods as extension methods of the Vector2 class.
	/// </summary>
	/// <remarks>
	/// USAGE
	/// 
	/// The extension methods defined here are accessible by simply including a
	/// using directive for this class in any source file. For example:
	/// 
	/// using Microsoft.Xna.Framework;	// this is required! 
	/// using MyNamespace;				// for Vector2Extensions
	/// 
	/// Now you have access to the extension methods of this class.
	/// </remarks>
	public static class Vector2Extensions
	{
	    /// <summary>
	    /// Converts a Vector2 to a Vector3 in the XY plane.
	    /// </summary>
	    /// <param name="v">Vector to convert.</param>
	    /// <returns>A Vector3 with the XY coordinates of the Vector2 and Z = 0.</returns>
        public static Vector3 ToVector3(this Vector2 v)
        {
            return new Vector3(v.X, v.Y, 0);
        }

        public static Vector2 ToIntVector(this Vector2 v)
        {
            // Truncates toward zero, so -1.7 becomes -1, not -2.
            return new Vector2((int)v.X, (int)v.Y);
        }

        public static Vector2 GetNormalized(this Vector2 v)
        {
            return Vector2.Normalize(v);
        }

        /// <summary>
        /// A zero or non-finite vector gives NaN components on normalising; safeVector is returned
        /// then.
        /// </summary>
        public static Vector2 GetNormalizedSafe(this Vector2 v, Vector2 safeVector)
        {
            Vector2 result = Vector2.Normalize(v);
            if (!result.IsValid())
            {
                result = safeVector;
            }
            return result;
        }

        public static bool IsValid(this Vector2 v)
        {
            return !(float.IsNaN(v.X) || float.IsNaN(v.Y) || float.IsInfinity(v.X) || float.IsInfinity(v.Y));
        }

        /// <summary>
        /// Returns the axis with the largest absolute component as a positive unit vector; X equal
        /// to Y returns Zero.
        /// </summary>
        public static Vector2 GetDominantAxis(this Vector2 v)
        {
            if (v.Y > v.X)
            {
                // Upper triangle: Y beats |X| only when also above -X, so (1, 3) gives UnitY and
                // (-3, -1) gives UnitX.
                if (v.Y > -v.X)
                {
                    return Vector2.UnitY;
                }
                else
                {
                    return Vector2.UnitX; 
                }
            }
            else
            {
                if (v.X > v.Y)
                {
                    if (v.Y > -v.X)
                    {
                        return Vector2.UnitX;
                    }
                    else
                    {
                        return Vector2.UnitY; 
                    }
                }
            }
            // Reached when X equals Y, including the zero vector.
            return Vector2.Zero;
        }

	}
}
