/*
 * Renders a content-pipeline Model as a node in the render tree. LoadModel loads the asset through
 * the game's ContentManager and caches every bone's absolute transform once. Draw then places each
 * mesh by combining its parent bone's cached transform with the node's FullTransform, and pushes
 * World, View and Projection from the camera into each effect before drawing. Draw reads Model and
 * transforms directly, so Initialize or LoadModel must run first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace ObdaRix.Render
{
    public class BasicModel : RenderNode
    {
        private Model model;
        private Matrix[] transforms;

        #region Properties
        public Model Model
        {
            get { return this.model; }
        }
        #endregion
        #region Constructor
        public BasicModel()
        {
        }
        #endregion


        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public override void OnReset()
        {
            // Drops both references, so the node holds no model until LoadModel runs again.
            model = null;
            transforms = null;
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void Initialize(String filename)
        {
            LoadModel(filename);
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void LoadModel(String filename)
        {
            // Reset transform matrix.
            this.transforms = null;
            // ContentManager.Load returns the same instance for repeated loads of one asset name,
            // so several nodes that load the same file share one Model.
            this.model = GameCore.Game.Content.Load<Model>(filename);

            
            if (model != null)
            {
                // Allocate enough room for skinning.
                transforms = new Matrix[model.Bones.Count];
                // Stores one matrix per bone, indexed by bone index so Draw can look up
                // mesh.ParentBone.Index. Each absolute transform folds the bone's whole chain of
                // parents into a single matrix.
                model.CopyAbsoluteBoneTransformsTo(transforms);
            }
        }

        public override void Update()
        {
            base.Update();
        }

        public override void Draw(Camera camera)
        {
            base.Draw(camera);
            
            foreach (ModelMesh mesh in this.Model.Meshes)
            {
                // The bone transform comes first in the product, so with XNA's row-vector
                // convention the mesh is placed within the model before FullTransform moves the
                // whole model into the world.
                Matrix localWorld = transforms[mesh.ParentBone.Index] * this.FullTransform;

                foreach (Effect currentEffect in mesh.Effects)
                {
                    
                    // Each effect on the mesh must expose parameters named World, View and
                    // Projection, as BasicEffect does.
                    currentEffect.Parameters["World"].SetValue(localWorld);
                    currentEffect.Parameters["View"].SetValue(camera.View);
                    currentEffect.Parameters["Projection"].SetValue(camera.Projection);
                    
                }

                mesh.Draw();
            }
        }
    }
}
