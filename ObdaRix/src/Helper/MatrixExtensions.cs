/*
 * Reads the per-axis scale of a transform as the lengths of its first three rows.
 */
using Microsoft.Xna.Framework;

namespace ObdaRix.Helper
{
    public static class MatrixExtensions
    {
        public static Vector3 GetScale(this Matrix matrix)
        {
            Vector3 xs = new Vector3(matrix.M11, matrix.M12, matrix.M13);
            Vector3 ys = new Vector3(matrix.M21, matrix.M22, matrix.M23);
            Vector3 zs = new Vector3(matrix.M31, matrix.M32, matrix.M33);

            // For a rotation combined with a uniform scale of 2, each row has length 2, so the
            // result is (2,2,2).
            return new Vector3(xs.Length(), ys.Length(), zs.Length());
        }
    }
}
