/*
 * Turns a first-person camera by yaw about a fixed YawAxis, pitch about the axis across forward
 * and YawAxis, and roll about forward. Running totals let pitch and roll stay within their limits,
 * while yaw is unlimited. Move steps along the camera's own axes, MoveAbsolute along world axes,
 * and both rebuild the view afterwards.
 */
using Microsoft.Xna.Framework;
using ObdaRix.Helper;

namespace ObdaRix.View
{
	public class FPCamera : Camera
	{
		private float minPitch				= MathHelper.ToRadians(-45.0f);
		private float maxPitch				= MathHelper.ToRadians(80.0f);
		private float maxRoll				= MathHelper.ToRadians(45.0f);
		private Vector3 yawAxis;

		protected float currentPitch	= 0.0f;
		protected float currentRoll		= 0.0f;
		protected float currentYaw		= 0.0f;

		public override CameraType Type
		{
			get { return CameraType.FirstPerson; }
		}

		public float MinPitch
		{
			get { return minPitch; }
			set { minPitch = value; }
		}

		public float MaxPitch
		{
			get { return maxPitch; }
			set { maxPitch = value; }
		}

		public float MaxRoll
		{
			get { return maxRoll; }
			set { maxRoll = value; }
		}

		public Vector3 YawAxis
		{
			get { return yawAxis; }
			set { yawAxis = value; }
		}

		public FPCamera(ViewportLocation _viewportLocation)
			: base(_viewportLocation)
		{
			yawAxis							= up;
		}

		public FPCamera(ViewportLocation _viewportLocation, Vector3 _position, Vector3 _up, Vector3 _direction)
			: base(_viewportLocation)
		{
			yawAxis							= up;
			SetView(_position, _up, _direction);
		}

		public void Rotate(float yawDelta, float pitchDelta, float rollDelta)
		{
			// Clamps the running total and turns the result back into a delta: with pitch at 70°,
			// a limit of 80° and a delta of +20°, the applied delta becomes +10°.
			pitchDelta						= MathHelper.Clamp(currentPitch + pitchDelta, minPitch, maxPitch) - currentPitch;
			rollDelta						= MathHelper.Clamp(currentRoll + rollDelta, -maxRoll, maxRoll) - currentRoll;

			currentPitch					+= pitchDelta;
			currentRoll						+= rollDelta;
			currentYaw						+= yawDelta;

			Matrix yawMatrix				= Matrix.CreateFromAxisAngle(yawAxis, yawDelta);
			Matrix rollMatrix				= Matrix.CreateFromAxisAngle(forward, rollDelta);
			Matrix pitchMatrix				= Matrix.CreateFromAxisAngle(Vector3.Cross(forward, yawAxis), pitchDelta);

			// Up turns only by yaw and roll and forward only by yaw and pitch; right is then
			// rebuilt from the two.
			up								= Vector3.Transform(up, yawMatrix * rollMatrix);
			forward							= Vector3.Transform(forward, yawMatrix * pitchMatrix).GetNormalized();
			right							= Vector3.Cross(forward, up).GetNormalized();

			UpdateView();
		}

		public void Move(Vector3 positionDelta)
		{
			position						= position +	positionDelta.X * right +
																positionDelta.Y * up +
																positionDelta.Z * forward;

			UpdateView();
		}

		public void MoveAbsolute(Vector3 positionDelta)
		{
			position						+= positionDelta;

			UpdateView();
		}
	}
}
