// Stand-in for the XNA Framework 3.1 (the game's host): the ray and its hit tests.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A half-line from Position along Direction. Intersects gives the distance to the first hit
    /// in units of Direction's length (0 when Position is inside), or null on a miss.
    /// </summary>
    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction)
        {
            Position = position;
            Direction = direction;
        }

        /// <summary>
        /// Slab test; a touch of a face or edge counts as a hit.
        /// </summary>
        public void Intersects(ref BoundingBox box, out float? result)
        {
            float near = 0f;
            float far = float.MaxValue;
            if (!ClipSlab(Position.X, Direction.X, box.Min.X, box.Max.X, ref near, ref far) ||
                !ClipSlab(Position.Y, Direction.Y, box.Min.Y, box.Max.Y, ref near, ref far) ||
                !ClipSlab(Position.Z, Direction.Z, box.Min.Z, box.Max.Z, ref near, ref far))
            {
                result = null;
                return;
            }
            result = near;
        }

        /// <summary>
        /// Narrows [near, far] to the part of the ray inside one pair of box faces; false when
        /// nothing is left.
        /// </summary>
        static bool ClipSlab(float position, float direction, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(direction) < 1E-06f)
                return min <= position && position <= max;

            float inverse = 1f / direction;
            float enter = (min - position) * inverse;
            float leave = (max - position) * inverse;
            if (enter > leave)
            {
                float swap = enter;
                enter = leave;
                leave = swap;
            }
            near = Math.Max(enter, near);
            far = Math.Min(leave, far);
            return !(near > far);
        }

        /// <summary>
        /// A ray that only grazes the sphere counts as a hit.
        /// </summary>
        public void Intersects(ref BoundingSphere sphere, out float? result)
        {
            Vector3 toCenter = sphere.Center - Position;
            float distanceSquared = toCenter.LengthSquared();
            float radiusSquared = sphere.Radius * sphere.Radius;
            if (distanceSquared <= radiusSquared)
            {
                result = 0f;
                return;
            }

            result = null;
            float along = Vector3.Dot(toCenter, Direction);
            if (along < 0f)
                return;

            float offsetSquared = distanceSquared - along * along;
            if (offsetSquared > radiusSquared)
                return;

            result = along - (float)Math.Sqrt(radiusSquared - offsetSquared);
        }
    }
}
