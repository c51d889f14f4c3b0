// Stand-in for the XNA Framework 3.1 (the game's host): one mesh of a model.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A mesh of a model: its parent bone, its parts and their effects. Draw draws nothing.
    /// </summary>
    public class ModelMesh
    {
        private readonly ModelBone parentBone;
        private readonly ModelMeshPartCollection meshParts;
        private readonly List<Effect> effectList = new List<Effect>();
        private readonly ModelEffectCollection effects;

        internal ModelMesh(ModelBone parentBone, ModelMeshPart[] parts)
        {
            this.parentBone = parentBone;
            meshParts = new ModelMeshPartCollection(parts);
            effects = new ModelEffectCollection(effectList);
            foreach (ModelMeshPart part in parts)
                part.parent = this;
            UpdateEffects();
        }

        public ModelBone ParentBone
        {
            get { return parentBone; }
        }

        public ModelMeshPartCollection MeshParts
        {
            get { return meshParts; }
        }

        public ModelEffectCollection Effects
        {
            get { return effects; }
        }

        public void Draw()
        {
        }

        /// <summary>
        /// Lists the parts' effects again, each once, in part order.
        /// </summary>
        internal void UpdateEffects()
        {
            effectList.Clear();
            foreach (ModelMeshPart part in meshParts)
            {
                if (!effectList.Contains(part.Effect))
                    effectList.Add(part.Effect);
            }
        }
    }
}
