// Stand-in for the XNA Framework 3.1 (the game's host): one part of a mesh.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A part of a mesh drawn with one effect.
    /// </summary>
    public class ModelMeshPart
    {
        private Effect effect;
        internal ModelMesh parent;

        internal ModelMeshPart(Effect effect)
        {
            this.effect = effect;
        }

        /// <summary>
        /// The part's effect; setting it also updates the mesh's Effects.
        /// </summary>
        public Effect Effect
        {
            get { return effect; }
            set
            {
                effect = value;
                parent.UpdateEffects();
            }
        }
    }
}
