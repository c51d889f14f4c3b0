using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace ObdaRix.Render
{
	/// <summary>
	/// This class is similiar to our Model class.
	/// But it allows us to specify a custom 
	/// effect to use when rendering the model.
	/// </summary>
	public class CustomModel : RenderNode {
		public delegate void DelegateSetEffectParams(Effect effect, CustomModel model, Texture2D texture, ObdaRix.View.Camera camera, ref Matrix worldTransform);
		private delegate void DelegateDraw(Camera camera);
		
		private Model						model;
		private Matrix[]					transforms;
		private Effect[]					originalEffects;
		private Texture2D[]					originalTextures;
		private Effect[]					customEffects;
		private Effect						customEffect;
		private string						technique;
		public DelegateSetEffectParams		SetEffectParams;
		private DelegateDraw				DrawMethod;
		
		public Model						Model {get { return model; }			}


		public CustomModel() { }
		/// <summary>
		/// Called from the base Reset, so a pooled model drops its model and effects and falls back
		/// to BasicDraw.
		/// </summary>
		public override void OnReset() {
			SetEffect((Effect)null, null);
			this.model								= null;
			this.transforms							= null;
			this.originalEffects					= null;
			this.originalTextures					= null;
			this.customEffect						= null;
			this.technique							= null;
			this.SetEffectParams					= null;
			this.DrawMethod							= new DelegateDraw(BasicDraw);
		}
		
		public void Initialize(string filename) {
			LoadModel(filename);
		}
		public void LoadModel(string filename) {
			SetEffect((Effect)null, null);
			transforms = null;
			originalEffects = null;
			originalTextures = null;
			// Absolute bone transforms are captured once at load time and later multiplied by
			// FullTransform per mesh.
			this.model = GameCore.Game.Content.Load<Model>(filename);
			if(this.model != null) {
				// Setup default transform matricies
				transforms = new Matrix[model.Bones.Count];
				model.CopyAbsoluteBoneTransformsTo(transforms);
			}
			DrawMethod = BasicDraw;
		}
		public override void Update() {
			base.Update();
		}
		
		/// <summary>
		/// A non-null effect and technique gives every mesh part its own clone of the effect and
		/// records the original effects and textures in mesh-part order. The model is shared through
		/// the content manager, so the clones sit on its parts only while CustomDraw draws, which
		/// puts the originals back. Passing null for either drops the clones. A model must be loaded
		/// first.
		/// </summary>
		public void SetEffect(Effect _effect, string techniqueName) {
			this.customEffect			= _effect;
			this.technique				= techniqueName;
			if(customEffects != null) {
				foreach (Effect clone in customEffects) { clone.Dispose(); }
				customEffects				= null;
			}
			if((customEffect != null) && (techniqueName != null)) {
				DrawMethod					= new DelegateDraw(CustomDraw);
				List<Effect> originalEffects	= new List<Effect>();
				List<Texture2D> originalTextures= new List<Texture2D>();
				List<Effect> customEffects		= new List<Effect>();
				Effect partEffect;
				foreach (ModelMesh mesh in model.Meshes) {
					foreach (ModelMeshPart meshPart in mesh.MeshParts) {
						partEffect = meshPart.Effect;
						originalEffects.Add(partEffect);
						// Parts without BasicEffect must expose a "Texture" parameter.
						originalTextures.Add(partEffect is BasicEffect ? (partEffect as BasicEffect).Texture : partEffect.Parameters["Texture"].GetValueTexture2D());
						customEffects.Add(customEffect.Clone(GameCore.Game.GraphicsDevice));
					}
				}
				this.originalEffects			= originalEffects.ToArray();
				this.originalTextures			= originalTextures.ToArray();
				this.customEffects				= customEffects.ToArray();
			}
			else {
				DrawMethod						= new DelegateDraw(BasicDraw);
				originalEffects					= null;
				originalTextures				= null;
			}
		}
		public void SetEffect(string _effect, string techniqueName) { SetEffect(GameCore.Game.Content.Load<Effect>(_effect), techniqueName); }
		public override void Draw(ObdaRix.View.Camera camera) {
			base.Draw(camera);
			DrawMethod(camera);
		}

		/// <summary>
		/// The model's effects must expose World, View and Projection parameters.
		/// </summary>
		private void BasicDraw(Camera camera) {
			Matrix meshTransform;
			foreach (ModelMesh mesh in model.Meshes) {
				meshTransform = transforms[mesh.ParentBone.Index] * FullTransform;
				foreach (Effect effect in mesh.Effects) {
					effect.Parameters["World"].SetValue(meshTransform);
					effect.Parameters["View"].SetValue(camera.View);
					effect.Parameters["Projection"].SetValue(camera.Projection);
				}
				mesh.Draw();
			}
		}
		private void CustomDraw(Camera camera) {
			int i = 0;
			int j = 0;
			int k = 0;
			Matrix meshTransform;
			foreach (ModelMesh mesh in model.Meshes) {
				meshTransform = transforms[mesh.ParentBone.Index] * FullTransform;
				foreach (ModelMeshPart meshPart in mesh.MeshParts) { meshPart.Effect = customEffects[j++]; }
				foreach (Effect effect in mesh.Effects) {
					effect.CurrentTechnique = effect.Techniques[technique];
					// The texture index advances only when the callback is set, and it follows the
					// same mesh and effect order that was recorded in SetEffect.
					if(SetEffectParams != null) { SetEffectParams(effect, this, originalTextures[i++], camera, ref meshTransform); }
				}
				mesh.Draw();
				foreach (ModelMeshPart meshPart in mesh.MeshParts) { meshPart.Effect = originalEffects[k++]; }
			}
		}
	}
}
