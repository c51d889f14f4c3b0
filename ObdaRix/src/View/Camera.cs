/*
 * Abstract camera that keeps a viewport, a view matrix and a perspective projection. The viewport
 * is a region of the back buffer picked by ViewportLocation, the view comes from position, forward
 * and up, and the projection comes from field of view, clip planes and the viewport's aspect
 * ratio. A GameCore.DisplayChange subscription rebuilds the viewport and projection when the
 * display changes, while subclasses report their CameraType and move the camera through SetView.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ObdaRix.View
{
	public abstract class Camera {
		public enum CameraType { Free, LookAt, Follow, FirstPerson, ThirdPerson, Orthographic }
		public enum ViewportLocation { FullScreen, TopHalf, BottomHalf, LeftHalf, RightHalf, TopLeftQuarter, TopRightQuarter, BottomLeftQuarter, BottomRightQuarter }
		private ViewportLocation	viewportLocation;
		private Viewport			viewport;
		private float				fov;
		private float				nearPlane;
		private float				farPlane;
		
		public		abstract  CameraType	Type { get; }
		public const float DEFAULT_FOV			= MathHelper.PiOver4;	// Default Field of View = 45.0f degrees
		public const float DEFAULT_NEAR_PLANE	= 0.01f;				// Default Near Plane distance from camera = 0.01f
		public const float DEFAULT_FAR_PLANE	= 100.0f;				// Default Far Plane distance from camera = 100.0f

		public Viewport	Viewport				{ get { return viewport; } }
		public Matrix	View					{ get { return view; } }
		public Matrix	Projection				{ get { return projection; } }
		/// <summary>
		/// Each of these three setters clamps negative input to 0 and rebuilds the projection at
		/// once, using the current values of the other two.
		/// </summary>
		public float	FOV						{ get { return fov; }			set { fov = System.Math.Max(0, value);			UpdateProjection(); } }	// Field Of View (In Radians, e.g. MathHelper.Pi / 4.0f = 45 degrees) (min = 0.0f)
		public float	NearPlane				{ get { return nearPlane; }		set { nearPlane = System.Math.Max(0, value);	UpdateProjection(); } } // Near Plane                                                                 (min = 0.0f)
		public float	FarPlane				{ get { return farPlane; }		set { farPlane = System.Math.Max(0, value);		UpdateProjection(); } } // Far Plane                                                                  (min = 0.0f)
		public Vector3	Position				{ get { return position; } }
		public Vector3	Forward					{ get { return forward; } }
		public Vector3	Up						{ get { return up; } }
		public Vector3	Right					{ get { return right; } }
		
		protected Matrix	view			= Matrix.Identity;
		protected Matrix	projection		= Matrix.Identity;
		protected Vector3	position,		up,		forward,		right;

		/// <summary>
		/// SetViewport must run before SetProjection because the projection reads the viewport's
		/// aspect ratio. The starting view sits at the origin facing Vector3.Forward with
		/// Vector3.Up as up, so right becomes Cross((0,0,-1),(0,1,0)) = (1,0,0).
		/// </summary>
		public Camera(ViewportLocation _viewportLocation) {
			GameCore.DisplayChange += OnDisplayChange;
			viewportLocation = _viewportLocation;
			SetViewport(viewportLocation);
			SetView(Vector3.Zero, Vector3.Up, Vector3.Forward);
			SetProjection(DEFAULT_FOV, DEFAULT_NEAR_PLANE, DEFAULT_FAR_PLANE);
		}
		/// <summary>
		/// Only the viewport and projection follow a display change; the view matrix is left as it
		/// was.
		/// </summary>
		private void OnDisplayChange(object sender, System.EventArgs e){
			SetViewport(viewportLocation);
			UpdateProjection();
		}

		protected void SetProjection(float _fov, float _nearPlane, float _farPlane) {
			fov = _fov;
			nearPlane = _nearPlane;
			farPlane = _farPlane;
			UpdateProjection();
		}
		protected void SetView(Vector3 _position, Vector3 _up, Vector3 _forward) {
			position = _position;
			up = _up;
			forward = _forward;
			// Forward and up are stored as given, so right is only unit length and perpendicular
			// when the caller passes unit, perpendicular vectors.
			right = Vector3.Cross(forward, up);
			UpdateView();
		}

		public virtual void Update(GameTime gameTime) { }
		protected virtual void UpdateProjection() {
			projection = Matrix.CreatePerspectiveFieldOfView(fov, viewport.AspectRatio, nearPlane, farPlane);
		}
		protected virtual void UpdateView() { 
			// The look-at target is one forward step from the position, so only the direction of
			// forward matters here.
			view = Matrix.CreateLookAt(position, position + forward, up);
		}
		
		/// <summary>
		/// Unprojects the viewport point at depth 0 and depth 1 to get points on the near and far
		/// planes, then blends between them by distance over farPlane. With farPlane 100 and
		/// distance 25 the result lies a quarter of the way from the near point to the far point.
		/// </summary>
		public virtual Vector3	GetWorldPos(Vector2 viewportPos, float distance) {
			Vector3 nearSource	= viewport.Unproject(new Vector3(viewportPos.X, viewportPos.Y, 0.0f), projection, view, Matrix.Identity);
			Vector3 farSource	= viewport.Unproject(new Vector3(viewportPos.X, viewportPos.Y, 1.0f), projection, view, Matrix.Identity);
			return Vector3.Lerp(nearSource, farSource, distance / farPlane);
		}


		/// <summary>
		/// Copies the device's current depth range, then splits the back buffer with integer
		/// halves. For a 1280x720 back buffer, BottomRightQuarter gives X 640, Y 360, Width 640 and
		/// Height 360. With an odd size such as 1281 wide, RightHalf starts at 640 and is 640 wide,
		/// so the last column is not covered.
		/// </summary>
		private void SetViewport(ViewportLocation location) {
			GraphicsDevice gd = GameCore.Game.GraphicsDevice;
			viewport = new Viewport { MinDepth = gd.Viewport.MinDepth, MaxDepth = gd.Viewport.MaxDepth };
			switch (location) {
				case ViewportLocation.FullScreen:
					viewport.X			= 0;
					viewport.Y			= 0;
					viewport.Width		= gd.PresentationParameters.BackBufferWidth;
					viewport.Height		= gd.PresentationParameters.BackBufferHeight;
					break;
				case ViewportLocation.TopHalf:
					viewport.X			= 0;
					viewport.Y			= 0;
					viewport.Width		= gd.PresentationParameters.BackBufferWidth;
					viewport.Height		= gd.PresentationParameters.BackBufferHeight / 2;
					break;
				case ViewportLocation.BottomHalf:
					viewport.X			= 0;
					viewport.Y			= gd.PresentationParameters.BackBufferHeight / 2;
					viewport.Width		= gd.PresentationParameters.BackBufferWidth;
					viewport.Height		= gd.PresentationParameters.BackBufferHeight / 2;
					break;
				case ViewportLocation.LeftHalf:
					viewport.X			= 0;
					viewport.Y			= 0;
					viewport.Width		= gd.PresentationParameters.BackBufferWidth / 2;
					viewport.Height		= gd.PresentationParameters.BackBufferHeight;
					break;
				case ViewportLocation.RightHalf:
					viewport.X			= gd.PresentationParameters.BackBufferWidth / 2;
					viewport.Y			= 0;
					viewport.Width		= gd.PresentationParameters.BackBufferWidth / 2;
					viewport.Height		= gd.PresentationParameters.BackBufferHeight;
					break;
				case ViewportLocation.TopLeftQuarter:
					viewport.X			= 0;
					viewport.Y			= 0;
					viewport.Width		= gd.PresentationParameters.BackBufferWidth / 2;
					viewport.Height		= gd.PresentationParameters.BackBufferHeight / 2;
					break;
				case ViewportLocation.TopRightQuarter:
					viewport.X			= gd.PresentationParameters.BackBufferWidth / 2;
					viewport.Y			= 0;
					viewport.Width		= gd.PresentationParameters.BackBufferWidth / 2;
					viewport.Height		= gd.PresentationParameters.BackBufferHeight / 2;
					break;
				case ViewportLocation.BottomLeftQuarter:
					viewport.X			= 0;
					viewport.Y			= gd.PresentationParameters.BackBufferHeight / 2;
					viewport.Width		= gd.PresentationParameters.BackBufferWidth / 2;
					viewport.Height		= gd.PresentationParameters.BackBufferHeight / 2;
					break;
				case ViewportLocation.BottomRightQuarter:
					viewport.X			= gd.PresentationParameters.BackBufferWidth / 2;
					viewport.Y			= gd.PresentationParameters.BackBufferHeight / 2;
					viewport.Width		= gd.PresentationParameters.BackBufferWidth / 2;
					viewport.Height		= gd.PresentationParameters.BackBufferHeight / 2;
					break;
			}
		}
	}
}
