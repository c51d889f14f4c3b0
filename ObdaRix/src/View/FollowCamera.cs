using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.World;

namespace ObdaRix.View
{
    /// <summary>
    /// This is a camera that follows another WorldObject, it's laid out in a vertical plane, it's useful
    /// for first and third person cameras (in first person camera you would give it a small distance)
    /// </summary>
    public class FollowCamera : Camera
    {
        WorldObject target;
        float verticalOffset;
        float horizontalOffset;
        /// <summary>
        /// Only the Distance setter clamps to zero; the constructor stores a negative distance as
        /// given.
        /// </summary>
        float distance;

        /// <summary>
        /// Type of camera
        /// </summary>
        public override CameraType Type
        {
            get { return CameraType.Follow; }
        }

        /// <summary>
        /// Distance from object it's following
        /// </summary>
        public float Distance
        {
            get { return distance; }
            set 
            {
                // A negative distance would put the camera in front of the target, looking away
                // from it.
                distance = Math.Max(0, value);
                UpdateView();
            }
        }

        /// <summary>
        /// Position of the object it's following
        /// </summary>
        public Vector3 TargetPos
        {
            get 
            {
                // With no target the camera position is left as it was, but TargetPos reports the
                // origin.
                if (target == null)
                {
                    return Vector3.Zero;
                }
                return target.WorldTranslation; 
            }
        }

        /// <summary>
        /// WorldObject it's following
        /// </summary>
        public WorldObject Target
        {
            get { return target; }
            set 
            {
                target = value;
                UpdateView();
            }
        }

        /// <summary>
        /// Vertical offset
        /// </summary>
        public float VerticalOffset
        {
            get { return verticalOffset; }
            set 
            {
                verticalOffset = value;
                UpdateView();
            }
        }

        /// <summary>
        /// Horizontal offset
        /// </summary>
        public float HorizontalOffset
        {
            get { return horizontalOffset; }
            set 
            {
                horizontalOffset = value;
                UpdateView();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_viewportLocation">Location of the viewport for this camera</param>
        /// <param name="_target">WorldObject it should follow</param>
        public FollowCamera(ViewportLocation _viewportLocation, WorldObject _target)
            : this(_viewportLocation, _target, 1, 0, 0)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_viewportLocation">Location of the viewport for this camera</param>
        /// <param name="_target">WorldObject it should follow</param>
        /// <param name="_distance">Distance from object</param>
        /// <param name="_verticalOffset">Vertical offset</param>
        /// <param name="_horizontalOffset">Horizontal offset</param>
        public FollowCamera(ViewportLocation _viewportLocation, WorldObject _target, 
            float _distance, float _verticalOffset, float _horizontalOffset)
            : base(_viewportLocation)
        {
            target = _target;
            distance = _distance;
            verticalOffset = _verticalOffset;
            horizontalOffset = _horizontalOffset;

            UpdateView();
        }

        /// <summary>
        /// This is called when the GameComponent is updated.
        /// </summary>
        /// <param name="gameTime">Time elapsed since the last frame.</param>
        public override void Update(GameTime gameTime)
        {
            // Position is recomputed every frame so the camera tracks a target that moves or
            // turns.
            base.Update(gameTime);

            UpdateView();
        }

        /// <summary>
        /// This is used to update the view matrix for this camera
        /// </summary>
        protected override void UpdateView()
        {
            if (target != null)
            {
                forward = target.Forward;
                up = target.Up;
                right = target.Right;
                
                // The offset is in the target's own axes: behind along forward, up along up,
                // sideways along right, so it turns with the target.
                position = target.WorldTranslation - forward * distance + up * VerticalOffset + right * horizontalOffset;
            }
            // Called after position and axes are set, since the base view is built from them.
            base.UpdateView();
        }
    }
}
