/*
 * Defines a spherical play area with a center and radius, which is a unit sphere at the origin
 * until SetArea is called. ClampToArea pulls a position back onto the area's surface, optionally
 * shrunk by an object's radius. The Contains overloads accept only full containment. The bounding
 * sphere is the only state.
 */
using System;
using Microsoft.Xna.Framework;
using ObdaRix;
using ObdaRix.Helper;

namespace Avatarmageddon
{
    public class GameArea
    {
        public Vector3 Center
        {
            get { return area.Center; }
        }

        public float Radius
        {
            get { return area.Radius; } 
        }

        /// <summary>
        /// A unit sphere at the origin until SetArea replaces it.
        /// </summary>
        BoundingSphere area = new BoundingSphere(Vector3.Zero, 1f);

        /// <summary>
        /// Constructor
        /// </summary>
        public GameArea()
        { }

        public void SetArea(Vector3 center, float radius)
        {
            area.Center = center;
            area.Radius = radius;
        }

        /// <summary>
        /// Moves a point that lies outside the area onto its surface along the line from the
        /// center. For example, with center at the origin and radius 10, the point (20,0,0) becomes
        /// (10,0,0), and points inside or on the surface are left unchanged.
        /// </summary>
        public void ClampToArea(ref Vector3 worldPos)
        {
            Vector3 moveVector = worldPos - area.Center;
            if (moveVector.LengthSquared() > area.Radius * area.Radius)
            {
                // point is outside area, position it just inside
                worldPos = area.Center + moveVector.GetNormalized() * area.Radius;
            }
        }

        /// <summary>
        /// Shrinks the area by the object's radius so the whole object stays inside. For example,
        /// with radius 10 and an object radius of 2, the center is kept within 8.
        /// </summary>
        public void ClampToArea(ref Vector3 worldPos, float objectRadius)
        {
            Vector3 moveVector = worldPos - area.Center;
            float shrinkenRadius = area.Radius - objectRadius;
            if (moveVector.LengthSquared() > shrinkenRadius * shrinkenRadius)
            {
                // point is outside area, position it just inside
                worldPos = area.Center + moveVector.GetNormalized() * shrinkenRadius;
            }
        }

        public bool Contains(Vector3 worldPos)
        {
            ContainmentType type;
            area.Contains(ref worldPos, out type);
            return type == ContainmentType.Contains;
        }

        /// <summary>
        /// Only ContainmentType.Contains counts as inside, so a box that straddles the edge,
        /// reported as Intersects, returns false.
        /// </summary>
        public bool Contains(ref BoundingBox boundingBox)
        {
            ContainmentType type;
            area.Contains(ref boundingBox, out type);
            return type == ContainmentType.Contains;
        }

        public bool Contains(ref BoundingSphere boundingSphere)
        {
            ContainmentType type;
            area.Contains(ref boundingSphere, out type);
            return type == ContainmentType.Contains;
        }
    }
}
