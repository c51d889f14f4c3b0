using Microsoft.Xna.Framework;

namespace ObdaRix.Helper
{
    /// <summary>
    /// Circle primitive for collision detection and spatial queries.
    /// Supports circle-rectangle and circle-circle intersection tests.
    /// </summary>
    public struct Circle
    {
        public Vector2 center;
        public float radius;

        public Circle(Vector2 _center, float _radius)
        {
            center = _center;
            radius = _radius;
        }
        public bool Intersects(Rectangle rectangle)
        {
            // The point of the rectangle closest to the centre.
            Vector2 closestPoint = new Vector2(MathHelper.Clamp(center.X, rectangle.Left, rectangle.Right),
                MathHelper.Clamp(center.Y, rectangle.Top, rectangle.Bottom));
            Vector2 v = center - closestPoint;
            float distanceSquared = v.LengthSquared();
            // Squared lengths are compared so no square root is needed; touching edges count as
            // intersecting.
            return distanceSquared <= radius * radius;
        }
        public bool Intersects(Circle circle)
        {
            Vector2 v = center - circle.center;
            float distanceSquared = v.LengthSquared();

            var sumRadius = radius + circle.radius;
            // For example, radii 3 and 4 with centers 7 apart give 49 <= 49, which counts as an
            // intersection.
            return distanceSquared <= sumRadius * sumRadius;
        }

    }
}
