using System;

using Microsoft.Xna.Framework;

using ObdaRix.Resource;

namespace ObdaRix.Helper
{
	/// <summary>
	/// class for wrapping three game Curve objects. This makes it easy to
	/// make a 3-axis curve for x, y, and z and evaluate them all as one curve,
	/// to get the x, y, and z positions at a certain point on the curve.
	/// </summary>
	public class Curve3 : IPoolable	{

		private Curve curveX = new Curve();
		private Curve curveY = new Curve();
		private Curve curveZ = new Curve();

		private float maxPosition;

		// resource pool/cache relevant fields
		public uint ResourceID { get; set; }

		/// <summary>
		/// Reading returns X's setting; the setter keeps all three axes equal.
		/// </summary>
		public CurveLoopType PreLoopType {
			set {
				curveX.PreLoop = value;
				curveY.PreLoop = value;
				curveZ.PreLoop = value;
			}
			get {
				return curveX.PreLoop;
			}
		}
		public CurveLoopType PostLoopType {
			set {
				curveX.PostLoop = value;
				curveY.PostLoop = value;
				curveZ.PostLoop = value;
			}
			get {
				return curveX.PostLoop;
			}
		}

		/// <summary>
		/// returns the number of points in the curve.
		/// </summary>
		public int Count {
			get {
				return curveX.Keys.Count;
			}
		}


		public float MaxPosition {
			get {
				return maxPosition;
			}
		}


		public Curve3() {
			Reset();
		}


		public void Reset() {
			curveX.Keys.Clear();
			curveY.Keys.Clear();
			curveZ.Keys.Clear();

			// Oscillate makes evaluation outside the key range bounce back and forth.
			PreLoopType = CurveLoopType.Oscillate;
			PostLoopType = CurveLoopType.Oscillate;

			maxPosition = 0;
		}

		public void AddPoint(Vector3 point, float position) {
			curveX.Keys.Add(new CurveKey(position, point.X));
			curveY.Keys.Add(new CurveKey(position, point.Y));
			curveZ.Keys.Add(new CurveKey(position, point.Z));

			// Tracks the largest position added, not the last, so points may arrive out of order.
			maxPosition = Math.Max(maxPosition, position);
		}

		/// <summary>
		/// Each axis is evaluated separately at the same position.
		/// </summary>
		public Vector3 Evaluate(float position) {
			return new Vector3() {
				X = curveX.Evaluate(position),
				Y = curveY.Evaluate(position),
				Z = curveZ.Evaluate(position)
			};
		}

		/// <summary>
		/// Call after the last AddPoint; tangents are only recomputed here, so later points stay
		/// unsmoothed.
		/// </summary>
		public void FinishAddingPoints() {
			curveX.ComputeTangents(CurveTangent.Smooth);
			curveY.ComputeTangents(CurveTangent.Smooth);
			curveZ.ComputeTangents(CurveTangent.Smooth);
		}

	}
}
