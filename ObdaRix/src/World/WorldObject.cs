using System;
using Microsoft.Xna.Framework;
using ObdaRix.Helper;
using ObdaRix.Render;

namespace ObdaRix.World
{
	/// <summary>
	/// Game object that exists in game world space with world translation,
	/// rotation, and scale information that gets applied to object and its
	/// children.
	/// 
	/// </summary>
	public class WorldObject : IPoolable
	{
		/// <summary>
		/// The four world fields must stay in step; every setter rebuilds worldTransform and pushes
		/// it to the render node.
		/// </summary>
		private Quaternion worldRotation	= Quaternion.Identity;
		private Vector3 worldTranslation	= Vector3.Zero;
		private float worldScale			= 1;
		private Matrix worldTransform		= Matrix.Identity;

		private WorldContainer owner;
		private RenderNode renderNode;
		private Collider collider;

		private bool isActive;

		public event EventHandler<EventArgs> AboutToDestroy;
		
		public uint ResourceID { get; set; }

		public uint WorldObjectID	{ get; internal set; }

		/// <summary>
		/// Absolute world position.
		/// 
		/// </summary>
		public Vector3 WorldTranslation {
			get { return worldTranslation; }
			set {
				worldTranslation	= value;
				UpdateWorldTransform();
			}
		}

		/// <summary>
		/// Absolute world rotation.
		/// 
		/// </summary>
		public Quaternion WorldRotation {
			get { return worldRotation; }
			set {
				worldRotation	= value;
				UpdateWorldTransform();
			}
		}

		/// <summary>
		/// Absolute world scale.
		/// 
		/// </summary>
		public float WorldScale {
			get { return worldScale; }
			set {
				// Negative scale is clamped to zero, which collapses the transform instead of
				// mirroring it.
				worldScale	= Math.Max(0, value);
				UpdateWorldTransform();
			}
		}

		/// <summary>
		/// The full world transform including translation, rotation, and scale.
		/// 
		/// </summary>
		public Matrix WorldTransform
		{
			get { return worldTransform; }
		}

		/// <summary>
		/// Normalized forward vector.
		/// 
		/// </summary>
		public Vector3 Forward	{ get { return worldTransform.Forward.GetNormalized(); } }

		/// <summary>
		/// Normalized up vector.
		/// 
		/// </summary>
		public Vector3 Up				{ get { return worldTransform.Up.GetNormalized(); } }

		/// <summary>
		/// Normalized right vector.
		/// 
		/// </summary>
		public Vector3 Right			{ get { return worldTransform.Right.GetNormalized(); } }

		/// <summary>
		/// True when this should be destroyed. Object is removed from the world
		/// container after this occurs.
		/// 
		/// </summary>
		public bool ReadyToDestroy { get; set; }

		/// <summary>
		/// False when this object doesn't check for collisions.
		/// 
		/// </summary>
		public bool IsCollidable { get; set; }

		/// <summary>
		/// when false don't update.
		/// 
		/// </summary>
		public bool IsActive {
			get { return isActive; }
			set {
				isActive	= value;

				if (renderNode != null)
					renderNode.IsActive	= value;
			}
		}

		public RenderNode RenderNode { get { return renderNode; } }
		public Collider Collider {
			get { return collider; }
			protected set { collider	= value; }
		}

		public WorldObject()
			: this(Vector3.Zero, Quaternion.Identity)
		{
		}

		public WorldObject(Vector3 worldPos)
			: this(worldPos, Quaternion.Identity)
		{
		}

		public WorldObject(Vector3 worldPos, Quaternion _worldRotation)
		{
			// Reset runs first so a new object starts in the same state as one taken from the
			// pool.
			Reset();

			worldTranslation	= worldPos;
			worldRotation		= _worldRotation;
			UpdateWorldTransform();
		}


		#region IPoolable Members

        /// <summary>
        /// Resets the WorldObject to a valid state to be reused via object
        /// pooling. This method shouldn't be called arbitrarily as it can
        /// fundamentally affect objects children or who might observe the
        /// object.
        /// 
        /// </summary>
        public void Reset()
        {
            WorldObjectID = 0;
            AboutToDestroy = null;

            ReadyToDestroy = false;
            IsCollidable = false;

            // Set through the property, but renderNode is still the old value here, so a pooled
            // object's stale node is reactivated before it is cleared below.
            IsActive = true;

            owner = null;
            renderNode = null;
            collider = null;

            worldRotation = Quaternion.Identity;
            worldTranslation = Vector3.Zero;
            worldScale = 1;
            worldTransform = Matrix.Identity;

            OnReset();
        }

        /// <summary>
        /// Called at the end of Reset so inheriting objects can reset their own state.
        /// 
        /// </summary>
        public virtual void OnReset() {
        }

		#endregion

		/// <summary>
		/// Removes the world object after observers are notified.
        /// </summary>
		public void Destroy()
		{
			// Observers are notified while the render node and collider are still attached, so
			// they can read them.
			if (AboutToDestroy != null)
				AboutToDestroy(this, EventArgs.Empty);

			OnDestroy();

			if (renderNode != null)
			{
				renderNode.ReadyToDestroy		= true;
				// Unsubscribing before clearing keeps the node's later destroy event from calling
				// back into this pooled object.
				renderNode.AboutToDestroy		-= AboutToDestroyRenderNode;
				renderNode				= null;
			}

			if (collider != null) {
                            // The collider goes back to the pool but the field is kept until Reset
                            // clears it when the object is reused.
                            GameCore.PoolManager.Return(collider);
			}

            // This object is returned last, after its parts, because the pool may hand it out
            // again immediately.
            GameCore.PoolManager.Return(this);
        }

        /// <summary>
	/// This method is meant to be overridden when your inheriting object needs
        /// to destroy children.
	/// 
	/// </summary>
        public virtual void OnDestroy() {
        }

		/// <summary>
		/// This method is meant to be overridden when your inheriting object needs
		/// to respond to an render node being destroyed. By overriding, you
		/// can set the render node to null to signify the object is destroyed.
		/// 
		/// </summary>
		public virtual void AboutToDestroyRenderNode(object sender, EventArgs e)
		{
			renderNode	= null;
		}

		public virtual void Update(GameTime gameTime)
		{
		}

		/// <summary>
		/// When a collider is set, this should update its collider
		/// bounds based on any changes.
		/// 
		/// </summary>
		public virtual void UpdateBounds()
		{
		}

		public virtual void OnCollision(CollisionInfo info)
		{
		}

		/// <summary>
		/// Returns true if my collider intersects the given object's collider.
		/// 
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public bool Intersects(WorldObject obj)
		{
			// Both objects must be collidable; the other object's collider may still be null and
			// is passed on unchecked.
			return (IsCollidable && collider != null && obj != null && obj.IsCollidable && collider.Intersects(obj.Collider));
		}

		/// <summary>
		/// Returns true if the given object collides with my collider.
		/// 
		/// </summary>
		/// <param name="otherCollider"></param>
		/// <returns></returns>
		public bool Intersects(Collider otherCollider)
		{
			// The check is run from the other collider's side, and this overload does not test
			// whether its owner is collidable.
			return (IsCollidable && collider != null && otherCollider != null && otherCollider.Intersects(collider));
		}

		public void AddWorldTranslation(Vector3 translation)
		{
			worldTranslation	+= translation;
			UpdateWorldTransform();
		}

		public void AddWorldRotation(float yaw, float pitch, float roll)
		{
			worldRotation	*= Quaternion.CreateFromYawPitchRoll(yaw, pitch, roll);
			UpdateWorldTransform();
		}

		public void SetWorldRotation(float yaw, float pitch, float roll)
		{
			worldRotation	= Quaternion.CreateFromYawPitchRoll(yaw, pitch, roll);
			UpdateWorldTransform();
		}

		protected void UpdateWorldTransform()
		{
			// Scale is applied before rotation, and translation is written directly into the
			// matrix afterwards so scale does not affect it.
			this.worldTransform	= Matrix.CreateScale(worldScale) * Matrix.CreateFromQuaternion(worldRotation);
			this.worldTransform.Translation	= worldTranslation;

			if (renderNode != null)
				renderNode.WorldTransform	= this.worldTransform;
		}

		public void SetWorldContainer(WorldContainer container)
		{
			owner	= container;
		}

		/// <summary>
		/// Sets this objects renderNode and registers the standard
		/// events for observing the node destroy event.
		///    
		///    NOTE: This should be the only method used for setting the render
		///    node.
		///    
		/// </summary>
		/// <param name="newRenderNode"></param>
		public void SetRenderNode(RenderNode newRenderNode)
		{
			if (newRenderNode != null){
				if (owner != null) {
					// An object may join a container before it has its first node.
					if (renderNode != null)
						renderNode.AboutToDestroy	-= AboutToDestroyRenderNode;
					owner.ChangeRenderNodeReference(renderNode, newRenderNode);
				}

				renderNode	= newRenderNode;
				// The new node receives the current transform at once, so it never renders with a
				// stale pose.
				renderNode.WorldTransform	= this.worldTransform;
				renderNode.AboutToDestroy	+= AboutToDestroyRenderNode;
			}
		}

		public void SetCollider(Collider newCollider)
		{
                    // The previous collider is pooled before being replaced, so callers must not
                    // keep using it after this call.
                    if (collider != null) {
                        GameCore.PoolManager.Return(collider);
                    }
                    collider = newCollider;
		}
}}
