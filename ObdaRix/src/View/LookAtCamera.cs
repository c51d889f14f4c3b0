using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.World;
using ObdaRix.Helper;

namespace ObdaRix.View
{
    /// <summary>
    /// Keeps the camera a fixed distance from a target, looking along forward. The position is
    /// never kept on its own: every view update puts it at TargetPos - forward * distance, so
    /// moving the target moves the camera with it.
    /// </summary>
    public class LookAtCamera : Camera
    {
        #region Member Variables

        // Embedded target: transform property is the world translation.
        // Recalculate view upon changing target.
        private WorldObject target;

        // Embedded distance: gets distance between current position and target.
        // If setting distance, update view, translating along the forward vector.
        private float distance;

        // Accumulate current pitch, roll, and yaw.
        protected float currentPitch;
        protected float currentRoll;
        protected float currentYaw;

        #endregion

        #region Public Properties

        public override Camera.CameraType Type
        {
            get { return Camera.CameraType.LookAt; }
        }
        
        public float Distance
        {
            get { return this.distance; }
            set 
            {
                // Negative distances are clamped to zero, which puts the camera on the target
                // itself.
                this.distance = Math.Max(0, value);

                // Update view with new distance.
                UpdateView();
            }
        }


        public Vector3 TargetPos
        {
            // With no target the camera orbits the world origin instead.
            get { return ((target == null) ? Vector3.Zero : target.WorldTranslation); }
        }

        public WorldObject Target
        {
            get { return this.target; }
            set 
            {
                this.target = value;

                // Update view with new target.
                UpdateView();
            }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// Sets initial target and position for camera.
        /// </summary>
        public LookAtCamera(ViewportLocation _viewportLocation, WorldObject _target)
            : this(_viewportLocation, Vector3.Backward, Vector3.Up, _target)
        {
        }

        /// <summary>
        /// Sets up vectors for camera using initial up vector.
        /// </summary>
        public LookAtCamera(ViewportLocation _viewportLocation, Vector3 _position, Vector3 _up, WorldObject _target)
            : base(_viewportLocation)
        {
            this.target = _target;
            this.position = _position;
            // Distance and forward both come from the same offset, so UpdateView places the camera
            // back at _position. Example: target at the origin and position (0,0,1) give distance
            // 1 and forward (0,0,-1).
            this.distance = (TargetPos - _position).Length();
            this.forward = (TargetPos - _position).GetNormalized();
            SetView(_position, _up, this.forward);
        }

        #endregion

        #region Public Methods

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public override void Update(GameTime gameTime)
        {
            // First, update the physics engine by calling the base class.
            base.Update(gameTime);

            // Update view based on new target transform and distance.
            UpdateView();
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        protected override void UpdateView()
        {
            // Calculate position with the target and distance.
            this.position = TargetPos - this.forward * distance;

            // Call the base class to update the vectors.
            base.UpdateView();
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void RotateAroundTarget(float yawDelta, float pitchDelta, float rollDelta)
        {
            // Keep track of changes.
            this.currentYaw += yawDelta;
            // The totals are only accumulated here. The rotation below is built from the deltas
            // and applied to the current axes.
            this.currentPitch += pitchDelta;
            this.currentRoll += rollDelta;

            // Rotate around the 'up', 'right' and 'forward' vectors.
            Quaternion rot = Quaternion.CreateFromAxisAngle(this.up, yawDelta) * 
            Quaternion.CreateFromAxisAngle(this.right, pitchDelta) * 
                Quaternion.CreateFromAxisAngle(this.forward, rollDelta);
                

            // Set up and forward vectors.
            this.up = Vector3.Transform(this.up, rot).GetNormalized();
            // Up and forward share one rotation so they stay perpendicular. Normalizing again
            // limits drift over many small rotations.
            this.forward = Vector3.Transform(this.forward, rot).GetNormalized();

            // Set right vector as well.
            this.right = Vector3.Cross(this.forward, this.up);

            // Update view based on changes.
            UpdateView();
        }

        #endregion
    }
}
