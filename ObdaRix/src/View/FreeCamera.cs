/*
 * Drives a camera with six degrees of freedom. Rotate turns it about its current up, right and
 * forward axes with no limits. Move steps along those local axes, SetPosition places it directly,
 * and every change rebuilds the view.
 */
using Microsoft.Xna.Framework;
using ObdaRix.Helper;

namespace ObdaRix.View
{
	public class FreeCamera : Camera
	{
		protected float currentPitch	= 0.0f;
		protected float currentRoll		= 0.0f;
		protected float currentYaw		= 0.0f;

		public override CameraType Type
		{
			get { return CameraType.Free; }
		}

		public FreeCamera(ViewportLocation _viewportLocation)
			: base(_viewportLocation)
		{
		}

		public FreeCamera(ViewportLocation _viewportLocation, Vector3 _position, Vector3 _up, Vector3 _direction)
			: base(_viewportLocation)
		{
			SetView(_position, _up, _direction);
		}

		public void Rotate(float yawDelta, float pitchDelta, float rollDelta)
		{
			currentYaw			+= yawDelta;
			currentPitch		+= pitchDelta;
			currentRoll			+= rollDelta;

			// All three rotations use axes taken before this call changes them, and are combined
			// into one quaternion that is applied to up and forward; right is then rebuilt from
			// those two.
			Quaternion rotation	= Quaternion.CreateFromAxisAngle(up, yawDelta) *
								  Quaternion.CreateFromAxisAngle(right, pitchDelta) *
								  Quaternion.CreateFromAxisAngle(forward, rollDelta);

			up					= Vector3.Transform(up, rotation).GetNormalized();
			forward				= Vector3.Transform(forward, rotation).GetNormalized();
			right				= Vector3.Cross(forward, up);

			UpdateView();
		}

		public void Move(Vector3 positionDelta)
		{
			position = position +	positionDelta.X * right +
									positionDelta.Y * up +
									positionDelta.Z * forward;

			UpdateView();
		}

		public void SetPosition(Vector3 _position)
		{
			position										= _position;

			UpdateView();
		}
	}
}
