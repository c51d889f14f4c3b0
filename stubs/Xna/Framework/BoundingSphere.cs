// Stand-in for the XNA Framework 3.1 (the game's host): the sphere volume.
namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A sphere of Radius around Center. Touching counts as intersecting; Contains means wholly inside.
    /// </summary>
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        /// <summary>
        /// Contains when the point is inside, Intersects when it lies on the surface, else Disjoint.
        /// </summary>
        public void Contains(ref Vector3 point, out ContainmentType result)
        {
            float distanceSquared = (point - Center).LengthSquared();
            float radiusSquared = Radius * Radius;
            if (distanceSquared > radiusSquared)
                result = ContainmentType.Disjoint;
            else if (distanceSquared < radiusSquared)
                result = ContainmentType.Contains;
            else
                result = ContainmentType.Intersects;
        }

        /// <summary>
        /// Contains when all eight corners are inside or on the sphere, Intersects when the box
        /// touches the sphere otherwise, else Disjoint.
        /// </summary>
        public void Contains(ref BoundingBox box, out ContainmentType result)
        {
            bool intersects;
            box.Intersects(ref this, out intersects);
            if (!intersects)
            {
                result = ContainmentType.Disjoint;
                return;
            }

            float radiusSquared = Radius * Radius;
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 point = new Vector3(
                    (corner & 1) == 0 ? box.Min.X : box.Max.X,
                    (corner & 2) == 0 ? box.Min.Y : box.Max.Y,
                    (corner & 4) == 0 ? box.Min.Z : box.Max.Z);
                if ((Center - point).LengthSquared() > radiusSquared)
                {
                    result = ContainmentType.Intersects;
                    return;
                }
            }
            result = ContainmentType.Contains;
        }

        /// <summary>
        /// Disjoint when the spheres are apart, Contains when the other lies inside this one
        /// (touching from inside included), else Intersects.
        /// </summary>
        public void Contains(ref BoundingSphere sphere, out ContainmentType result)
        {
            float distance = (sphere.Center - Center).Length();
            if (Radius + sphere.Radius < distance)
                result = ContainmentType.Disjoint;
            else if (Radius - sphere.Radius < distance)
                result = ContainmentType.Intersects;
            else
                result = ContainmentType.Contains;
        }

        public void Intersects(ref BoundingBox box, out bool result)
        {
            box.Intersects(ref this, out result);
        }

        public void Intersects(ref BoundingSphere sphere, out bool result)
        {
            float distanceSquared = (sphere.Center - Center).LengthSquared();
            result = distanceSquared <= Radius * Radius + 2f * Radius * sphere.Radius + sphere.Radius * sphere.Radius;
        }
    }
}
