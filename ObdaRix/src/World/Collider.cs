/*
 * Defines collision shapes that answer overlap queries against spheres, boxes, ray segments and
 * points, plus a position push-out for spheres. The abstract base answers every query with "no
 * hit", so each shape overrides only the tests it supports. Collider-to-collider tests use double
 * dispatch: a collider hands its own shape to the other collider's shape-specific overload, and
 * that overload decides the result and any hit position in CollisionInfo. A line tested against
 * another line, or against a ray, always reports no hit.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using ObdaRix.Helper;

namespace ObdaRix.World
{
    public abstract class Collider : IPoolable
    {
		public UInt32 ResourceID { get; set; }
		
        public virtual ColliderType ColliderType
        {
            get { return ColliderType.None; }
        }
		
        public Collider()
        {
            // Reset is virtual, so this call already runs the subclass override; subclass
            // constructors call Reset again, so it must be safe to repeat.
            Reset();
        }
		
        public virtual void Reset()
        {
        }
		
        /// <summary>
        /// Default for shapes without ray support: reports no hit with a null distance.
        /// </summary>
        public virtual void Intersects(ref Ray ray, out float? distance)
        {
            distance = null;
        }
		
        public virtual bool Intersects(Collider collider, ref CollisionInfo info)
        {
            return false;
        }
		
		/// <summary>
		/// The CollisionInfo here is a throwaway, so any hit position the dispatched test writes is
		/// lost; use the ref overload to get it.
		/// </summary>
		public bool Intersects(Collider collider)
		{
			CollisionInfo info = new CollisionInfo();
			return Intersects(collider, ref info);
		}

        public virtual bool Intersects(ref BoundingSphere sphere, ref CollisionInfo info)
        {
            return false;
        }

        public virtual bool Intersects(ref BoundingBox box, ref CollisionInfo info)
        {
            return false;
        }

        public virtual bool Intersects(ref Ray ray, float rayLength, ref CollisionInfo info)
        {
            return false;
        }

        public virtual bool Intersects(ref Vector3 otherPoint, ref CollisionInfo info)
        {
            return false;
        }
		
		/// <summary>
		/// Default does nothing, so the position is left unchanged for shapes that don't push
		/// objects out.
		/// </summary>
		public virtual void AdjustObjectPosition(ref Vector3 worldPos, float objectRadius, bool adjustXZOnly)
		{
		}
    }

    public class ColliderSphere : Collider
    {
		BoundingSphere sphere;

        public override ColliderType ColliderType
        {
            get { return ColliderType.Sphere; }
        }
		
        public ColliderSphere()
        {
            Reset();
        }
		
        public override void Reset()
        {
            sphere = new BoundingSphere();
        }
		
		public void SetBounds(BoundingSphere _sphere)
		{
			sphere = _sphere;
		} 
		
		public void SetBounds(ref BoundingSphere _sphere)
		{
			sphere = _sphere;
		} 

        public override void Intersects(ref Ray ray, out float? distance)
        {
            distance = null;
            // Distance stays null on a miss; on a hit it is the ray parameter, which equals world
            // distance only when Direction has unit length.
            ray.Intersects(ref sphere, out distance);
        }
		
        public override bool Intersects(Collider collider, ref CollisionInfo info)
        {
            // Sphere against line runs the line's sphere test, which fills info.position; sphere
            // against sphere only answers true or false.
            return collider.Intersects(ref sphere, ref info);
        }

        public override bool Intersects(ref BoundingSphere otherSphere, ref CollisionInfo info)
        {
			bool result;
			sphere.Intersects(ref otherSphere, out result);
			return result;
        }

        public override bool Intersects(ref BoundingBox box, ref CollisionInfo info)
        {
			bool result;
			sphere.Intersects(ref box, out result);
			return result;
        }
        public override bool Intersects(ref Ray ray, float rayLength, ref CollisionInfo info)
        {
            float? result;
			ray.Intersects(ref sphere, out result);
            
			// Example: a ray from the origin along (1,0,0) meets a sphere at (5,0,0) with radius 1
			// at 4, so a rayLength of 3 misses and 4 or more hits.
			if (result != null && result.Value <= rayLength)
            {
                info.position = ray.Position + (ray.Direction * result.Value);
                return true;
            }

            return false;
        }

        public override bool Intersects(ref Vector3 point, ref CollisionInfo info)
        {
			ContainmentType result;
            sphere.Contains(ref point, out result);
            // Points on the surface count as touching, not only points inside.
            return (result != ContainmentType.Disjoint);
        }

		public override void AdjustObjectPosition(ref Vector3 worldPos, float objectRadius, bool adjustXZOnly)
		{
			Vector3 toPointVector = worldPos - sphere.Center;
			// ignore the vertical offset when only the XZ plane is adjusted
			if (adjustXZOnly == true)
				toPointVector.Y = 0;
				
			// The sum of the radii is the minimum distance between centres.
			float minDistance = sphere.Radius + objectRadius;
			
			// compare to min required distance
			if (toPointVector.LengthSquared() < minDistance*minDistance)
			{
				// Example: centre (0,0,0), radius 2, objectRadius 1, worldPos (1,0,0): the offset
				// length 1 is under 3, so worldPos moves by (3,0,0)-(1,0,0) to (3,0,0), exactly
				// touching. With adjustXZOnly the zeroed Y keeps the height unchanged.
				worldPos += (toPointVector.GetNormalized() * minDistance) - toPointVector;
			}
		}
    }

    public class ColliderLine : Collider
    {
        /// <summary>
        /// The segment runs from ray.Position along ray.Direction for rayLength; Reset gives a
        /// default ray with length 0.
        /// </summary>
        private Ray ray;
        private float rayLength;

        public override ColliderType ColliderType
        {
            get { return ColliderType.Line; }
        }

        public ColliderLine()
        {
            Reset();
        }

        public override void Reset()
        {
            ray = new Ray();
            rayLength = 0;
        }

		public void SetBounds(Ray _ray, float _length)
		{
			ray = _ray;
			rayLength = _length;
		}
		
        public void SetBounds(ref Ray _ray, float _length)
        {
            ray = _ray;
			rayLength = _length;
		}
		
        public override void Intersects(ref Ray ray, out float? distance)
        {
            distance = null;
        }
		
        public override bool Intersects(Collider collider, ref CollisionInfo info)
        {
            // Passes this segment so the other collider's ray overload decides the hit.
            return collider.Intersects(ref ray, rayLength, ref info);
        }

        public override bool Intersects(ref BoundingSphere sphere, ref CollisionInfo info)
        {
            float? result;
			ray.Intersects(ref sphere, out result);

			if (result != null && result.Value <= rayLength)
            {
                info.position = ray.Position + (ray.Direction * result.Value);
                return true;
            }

            return false;
        }

        public override bool Intersects(ref BoundingBox otherBox, ref CollisionInfo info)
        {
            float? result;
			ray.Intersects(ref otherBox, out result);

			if (result != null && result.Value <= rayLength)
            {
                info.position = ray.Position + (ray.Direction * result.Value);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Two line segments never report an intersection.
        /// </summary>
        public override bool Intersects(ref Ray ray, float rayLength, ref CollisionInfo info)
        {
            return false;
        }

        public override bool Intersects(ref Vector3 point, ref CollisionInfo info)
        {
    		Vector3 toPoint = point - ray.Position;
			float dot = Vector3.Dot(ray.Direction, toPoint);
			// Matches only points exactly on the line: along the direction, at or ahead of the
			// origin, within the length from it.
			if (Vector3.Cross(ray.Direction, toPoint) == Vector3.Zero && dot >= 0 && toPoint.LengthSquared() <= rayLength * rayLength)
            {
                info.position = point;
                return true;
            }
            return false;
        }
		
		public override void AdjustObjectPosition(ref Vector3 worldPos, float objectRadius, bool adjustXZOnly)
		{
		}
    }
}
