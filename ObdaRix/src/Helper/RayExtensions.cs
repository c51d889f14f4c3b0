/*
 * Finds the point on a ray nearest a given position, with overloads for 3D and for the XY plane.
 */
using Microsoft.Xna.Framework;

namespace ObdaRix.Helper
{
    public static class RayExtensions
    {
        public static Vector3 GetClosestPoint(this Ray ray, Vector3 pos)
        {
            Vector3 direction = ray.Direction;

            Vector3 localPos = pos - ray.Position;

            float dot = Vector3.Dot(localPos, direction);
            // A position at or behind the ray's origin projects onto the origin itself.
            if (dot <= 0)
            {
                return ray.Position;
            }

            float lengthSquared = Vector3.Dot(direction, direction);

            // Dividing by the squared length means the direction need not be unit length. For
            // direction (2,0,0) from the origin and pos (3,1,0): dot=6, lengthSquared=4, result
            // (3,0,0).
            return ray.Position + direction * (dot / lengthSquared);
        }

        public static Vector2 GetClosestPoint(this Ray ray, Vector2 pos)
        {
            // Lifts pos to Z=0 and then drops Z from the result.
            return ray.GetClosestPoint(pos.ToVector3()).ToVector2();
        }
    }
}
