/*
 * Treats a single position as a collider. Ray tests need the point to lie exactly on the ray,
 * sphere and box tests check containment, and point tests need exact equality. Objects are pushed
 * until their radius clears the point.
 */
using System;

using Microsoft.Xna.Framework;

using ObdaRix.Helper;

namespace ObdaRix.World {

	public class ColliderPoint : Collider {
		
		private Vector3 point;

		public override ColliderType ColliderType {
			get { return ColliderType.Point; }
		}

		public ColliderPoint() {
			Reset();
		}

		public override void Reset() {
			point = Vector3.Zero;
		}


		public void SetBounds(Vector3 _point) {
			point = _point;
		}

		public void SetBounds(ref Vector3 _point) {
			point = _point;
		}


		public override void Intersects(ref Ray ray, out float? distance) {
			distance = null;

			Vector3 toPoint = point - ray.Position;
			// Counts a hit only when the point lies exactly on the ray, at or ahead of its origin,
			// reporting how far along the ray it lies.
			if( Vector3.Cross( ray.Direction, toPoint ) == Vector3.Zero && Vector3.Dot( ray.Direction, toPoint ) >= 0 ) {
				// The distance is the straight-line length from the ray origin to the point.
				distance = toPoint.Length();
			}
		}


		public override bool Intersects(Collider collider, ref CollisionInfo info) {
			// Hands its point to the other collider's point overload.
			return collider.Intersects(ref point, ref info);
		}

		public override bool Intersects(ref BoundingSphere sphere, ref CollisionInfo info) {
			ContainmentType result;
			sphere.Contains(ref point, out result);
			// A point on the sphere's surface counts, since only Disjoint is a miss.
			return result != ContainmentType.Disjoint;
		}

		public override bool Intersects(ref BoundingBox box, ref CollisionInfo info) {
			ContainmentType result;
			box.Contains(ref point, out result);
			return result != ContainmentType.Disjoint;
		}

		public override bool Intersects(ref Ray ray, float rayLength, ref CollisionInfo info) {

			Vector3 toPoint = point - ray.Position;

			// Same on-the-ray test, also requiring the point within rayLength of the ray origin.
			if (Vector3.Cross(ray.Direction, toPoint) == Vector3.Zero && Vector3.Dot(ray.Direction, toPoint) >= 0 && toPoint.LengthSquared() <= rayLength * rayLength) {
				// The reported position is the point itself.
				info.position = point;
				return true;
			}

			return false;
		}

		public override bool Intersects(ref Vector3 otherPoint, ref CollisionInfo info) {

			// Compares every component exactly, so any difference, however small, is a miss.
			if (point == otherPoint) {
				info.position = point;
				return true;						
			}

			return false;
		}


		public override void AdjustObjectPosition(ref Vector3 worldPos, float objectRadius, bool adjustXZOnly) {
			Vector3 direction = worldPos - point;
			if (adjustXZOnly) {
				direction.Y = 0;
			}

			// Pushes the object's center out to objectRadius from the point: with the point at the
			// origin and radius 2, (1,0,0) moves to (2,0,0). With adjustXZOnly, (1,5,0) moves to
			// (2,5,0), keeping its height.
			if (direction.LengthSquared() < objectRadius * objectRadius) {
				worldPos += direction.GetNormalized() * objectRadius - direction;
			}
		}


	}
}
