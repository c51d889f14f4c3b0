using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;

namespace ObdaRix.Render
{
	/// <summary>
	/// Poolable node in a drawable tree. Its transform combines local and world transforms, and
	/// optionally the parent's transform.
	/// </summary>
	public class RenderNode : IPoolable {
		private	RenderNode									parent;
		private Dictionary<RenderNode,RenderNode>			children						= new Dictionary<RenderNode,RenderNode>();
		private	Matrix										fullTransform					= Matrix.Identity;
		private	Matrix										worldTransform					= Matrix.Identity;
		private	Matrix										localTransform					= Matrix.Identity;
	
	

		public		 uint									ResourceID						{ get; set; }
		public		 bool									ReadyToDestroy					{ get; set; }

        /// <summary>
        /// Raised right before this RenderNode is destroyed and returned to the pool.
        /// </summary>
        public event System.EventHandler<System.EventArgs>	AboutToDestroy;

        /// <summary>
        /// IsActive is an indication that this RenderNode, and all of its children are in use.
        /// When false, we ignore this node (and all of it's children) completely.
        /// </summary>
		public 		 bool									IsActive						{ get; set; }
		public 		 bool									UseAlphaBlending				{ get; set; }
		public AlphaType	AlphaType {get; set;}
		public 		 bool									CastShadow						{ get; set; }
		public	     bool									Is2D							{ get; set; }
		public 		 bool									RelativeToParent				{ get; set; }
		public 		 bool									AlwaysDrawFirst					{ get; set; }
		
		public		 Matrix									FullTransform					{ get { return fullTransform; } }
		public		 Matrix									ParentTransform					{ get { return parent == null ? Matrix.Identity : parent.FullTransform; } }
		
		public		 Matrix									WorldTransform					{ get { return worldTransform; }				set { worldTransform = value; } }
		public		 Matrix									LocalTransform					{ get { return localTransform; }				set { localTransform = value; } }
		public		 Vector3								Forward							{ get { return worldTransform.Forward.GetNormalized(); } }
		public		 Vector3								Up								{ get { return worldTransform.Up.GetNormalized(); } }
		public		 Vector3								Right							{ get { return worldTransform.Right.GetNormalized(); } }
		public		 Dictionary<RenderNode,RenderNode>		ChildNodes						{ get { return children; } }
		public		 RenderNode								Parent							{ get { return parent; }						set { parent = value; } }



		public RenderNode() {
			Reset();
		}

		// Called right before a RenderNode is ready to return to the Pool
		public void Reset() {
			ReadyToDestroy		= false;
			IsActive			= true;
			UseAlphaBlending	= false;
			AlphaType			= AlphaType.Additive;
			CastShadow			= false;
			Is2D				= false;
			RelativeToParent	= false;
			AlwaysDrawFirst		= false;
			
			AboutToDestroy		= null;
			children.Clear();
			parent				= null;

			fullTransform		= Matrix.Identity;
			worldTransform		= Matrix.Identity;
			localTransform		= Matrix.Identity;
			OnReset();
		}
		
		public virtual void OnReset() { }



		


		/// <summary>
		/// The parent link is set even when the child was already present. Any previous parent's
		/// dictionary still holds the child unless RemoveChild was called on it first.
		/// </summary>
		public void AddChild(RenderNode child) {
			if(!children.ContainsKey(child)) { children.Add(child, child); }
			child.Parent = this;
		}
		public void RemoveChild(RenderNode child) {
			children.Remove(child);
			child.Parent = null;
		}
		public void DestroyChild(RenderNode child) {
			RemoveChild(child);
			child.Destroy();
		}
		/// <summary>
		/// Parent is cleared before each child is destroyed, so the child does not remove itself
		/// from this dictionary while it is being enumerated.
		/// </summary>
		public void DestroyAllChildren() {
			foreach(RenderNode child in children.Keys) { child.Parent = null; child.Destroy(); }
			children.Clear();
		}
		/// <summary>
		/// Listeners run first, while children and parent are still attached. The node then tears
		/// down its subtree, detaches from its parent and goes back to the pool, where Reset wipes
		/// its state.
		/// </summary>
		public void Destroy() {
			// Notify controllers & anyone else listening that we're about to destroy this RenderNode
			if(AboutToDestroy != null) { AboutToDestroy(this, System.EventArgs.Empty); }
			OnDestroy();
			
			// Now that anyone that wants to know about it knows, destroy this RenderNode and all it's children
			DestroyAllChildren();
			if(parent != null) { parent.children.Remove(this); }
			GameCore.PoolManager.Return(this);
		}
		public virtual void OnDestroy() {
			// This is a virtual method that can be overridden to take specific actions when a RenderNode is destroyed.
		}



		public virtual void Update() {
			// Update the transformation matrix
			this.fullTransform = CalculateFullTransform();
		}
		/// <summary>
		/// Local is applied before world, and the parent transform is applied last, only when
		/// RelativeToParent is set. The parent's FullTransform is whatever it held after its last
		/// Update, so parents need updating before children.
		/// </summary>
		protected Matrix CalculateFullTransform() {
			return RelativeToParent ? (localTransform * worldTransform) * ParentTransform : (localTransform * worldTransform);
		}



		public virtual void		Draw(ObdaRix.View.Camera camera) { }
		public virtual void		Draw2D(ObdaRix.View.Camera camera, SpriteBatch spriteBatch) { }
	}
}
