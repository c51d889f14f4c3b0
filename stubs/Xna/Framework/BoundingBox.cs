// Stand-in for the XNA Framework 3.1 (the game's host): the axis-aligned box volume.
namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// An axis-aligned box between Min and Max. Touching counts as intersecting.
    /// </summary>
    public struct BoundingBox
    {
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Contains when the point lies inside or on the box, else Disjoint.
        /// </summary>
        public void Contains(ref Vector3 point, out ContainmentType result)
        {
            if (Min.X <= point.X && point.X <= Max.X &&
                Min.Y <= point.Y && point.Y <= Max.Y &&
                Min.Z <= point.Z && point.Z <= Max.Z)
            {
                result = ContainmentType.Contains;
            }
            else
            {
                result = ContainmentType.Disjoint;
            }
        }

        public void Intersects(ref BoundingBox box, out bool result)
        {
            result = !(Max.X < box.Min.X || Min.X > box.Max.X ||
                       Max.Y < box.Min.Y || Min.Y > box.Max.Y ||
                       Max.Z < box.Min.Z || Min.Z > box.Max.Z);
        }

        /// <summary>
        /// True when the point of the box nearest the sphere's centre is within the radius.
        /// </summary>
        public void Intersects(ref BoundingSphere sphere, out bool result)
        {
            Vector3 nearest = new Vector3(
                MathHelper.Clamp(sphere.Center.X, Min.X, Max.X),
                MathHelper.Clamp(sphere.Center.Y, Min.Y, Max.Y),
                MathHelper.Clamp(sphere.Center.Z, Min.Z, Max.Z));
            result = (sphere.Center - nearest).LengthSquared() <= sphere.Radius * sphere.Radius;
        }
    }
}
