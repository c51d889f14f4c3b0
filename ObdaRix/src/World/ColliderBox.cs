/*
 * Wraps an axis-aligned bounding box as a collider. Ray, sphere, box and point tests go through
 * the framework's BoundingBox and Ray methods, and objects are pushed away by treating the box as
 * a sphere.
 */
using System;

using Microsoft.Xna.Framework;

using ObdaRix.Helper;

namespace ObdaRix.World {

	public class ColliderBox : Collider {

		private BoundingBox box;

		public override ColliderType ColliderType {
			get { return ColliderType.Box; }
		}

		public ColliderBox() {
			Reset();
		}

		public override void Reset() {
			box = new BoundingBox();
		}

		public void SetBounds(BoundingBox _box) {
			box = _box;
		}

		public void SetBounds(ref BoundingBox _box) {
			box = _box;
		}


		public override void Intersects(ref Ray ray, out float? distance) {
			distance = null;
			ray.Intersects(ref box, out distance);
		}
		

		public override bool Intersects(Collider collider, ref CollisionInfo info) {
			// Hands its box to the other collider's box overload, so the other collider's type
			// chooses the test.
			return collider.Intersects(ref box, ref info);
		}

		public override bool Intersects(ref BoundingSphere sphere, ref CollisionInfo info) {
			bool result;
			box.Intersects(ref sphere, out result);
			return result;
		}

		public override bool Intersects(ref BoundingBox otherBox, ref CollisionInfo info) {
			bool result;
			box.Intersects(ref otherBox, out result);
			return result;
		}

		public override bool Intersects(ref Ray ray, float rayLength, ref CollisionInfo info) {
			float? distance;
			ray.Intersects(ref box, out distance);

			// A hit counts only when the ray meets the box within rayLength, and the reported
			// position is the ray origin plus the direction scaled by that distance.
			if (distance != null && distance <= rayLength) {
				info.position = ray.Position + ray.Direction * distance.Value;
				return true;
			}

			return false;
		}

		public override bool Intersects(ref Vector3 point, ref CollisionInfo info) {
			ContainmentType result;
			box.Contains(ref point, out result);
			// Points on the surface count, since only Disjoint is a miss.
			return result != ContainmentType.Disjoint;
		}


		public override void AdjustObjectPosition(ref Vector3 worldPos, float objectRadius, bool adjustXZOnly) {
			// Approximates the box by a sphere at its center whose radius is half its wider
			// horizontal extent: a box from (0,0,0) to (4,2,2) gives center (2,1,1) and radius 2.
			BoundingSphere mySphere = new BoundingSphere((box.Max + box.Min) * 0.5f, 
				Math.Max( Math.Abs(box.Max.X - box.Min.X), Math.Abs(box.Max.Z - box.Min.Z) ) * 0.5f );

			Vector3 direction = worldPos - mySphere.Center;
			if (adjustXZOnly) {
				// With adjustXZOnly the push is horizontal, and the object's height is left
				// unchanged.
				direction.Y = 0;
			}

			float minDistance = mySphere.Radius + objectRadius;

			// An object closer than the two radii combined is moved straight out along direction
			// to exactly that distance: radius 1 at (4,1,1) gives direction (2,0,0), shorter than
			// 3, so it moves to (5,1,1).
			if (direction.LengthSquared() < minDistance * minDistance) {
				worldPos += direction.GetNormalized() * minDistance - direction;
			}
		}

	}
}
