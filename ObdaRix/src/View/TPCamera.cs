using Microsoft.Xna.Framework;
using ObdaRix.World;

namespace ObdaRix.View
{
    /// <summary>
    /// Third person camera: sits behind the target at an offset like FollowCamera and turns with
    /// the target's facing, and adds its own pitch, so Forward is the direction the player aims.
    /// </summary>
    public class TPCamera : FollowCamera
    {
        private float minPitch = MathHelper.ToRadians(-45.0f);
        private float maxPitch = MathHelper.ToRadians(80.0f);
        private float currentPitch = 0.0f;
        private float currentYaw = 0.0f;
        private Vector3 yawAxis;

        /// <summary>
        /// Type of camera
        /// </summary>
        public override CameraType Type
        {
            get { return CameraType.ThirdPerson; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_viewportLocation">Location of the viewport for this camera</param>
        /// <param name="_target">WorldObject it should follow</param>
        /// <param name="_up">Axis the camera yaws about; also the up of the view</param>
        /// <param name="_offset">Horizontal (X), vertical (Y) and distance behind (Z) offsets</param>
        public TPCamera(ViewportLocation _viewportLocation, WorldObject _target, Vector3 _up, Vector3 _offset)
            : base(_viewportLocation, _target, _offset.Z, _offset.Y, _offset.X)
        {
            // The base constructor has already built a view before the axis is known, so it is
            // built again here.
            yawAxis = _up;
            UpdateView();
        }

        /// <summary>
        /// Turns the view relative to the target's facing. The pitch delta is clamped so the
        /// accumulated pitch stays within -45..80 degrees, the way FPCamera clamps it.
        /// </summary>
        public void RequestRotate(float pitchDelta, float yawDelta)
        {
            currentPitch = MathHelper.Clamp(currentPitch + pitchDelta, minPitch, maxPitch);
            currentYaw += yawDelta;

            UpdateView();
        }

        /// <summary>
        /// FollowCamera places the camera and takes the target's axes; the look rotation is then
        /// applied to the axes only, so the camera stays at its offset and the view is rebuilt.
        /// </summary>
        protected override void UpdateView()
        {
            base.UpdateView();

            forward = Vector3.Transform(forward, Matrix.CreateFromAxisAngle(yawAxis, currentYaw));
            right = Vector3.Cross(forward, yawAxis);
            Matrix pitchMatrix = Matrix.CreateFromAxisAngle(right, currentPitch);
            forward = Vector3.Transform(forward, pitchMatrix);
            up = Vector3.Transform(yawAxis, pitchMatrix);

            view = Matrix.CreateLookAt(position, position + forward, up);
        }
    }
}
