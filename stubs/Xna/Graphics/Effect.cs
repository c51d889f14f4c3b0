// Stand-in for the XNA Framework 3.1 (the game's host): a shader effect that keeps its parameters.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A shader effect. Every parameter and technique name exists and keeps what it is given;
    /// Begin and End do nothing, as nothing is drawn.
    /// </summary>
    public class Effect : GraphicsResource
    {
        private readonly EffectParameterCollection parameters = new EffectParameterCollection();
        private readonly EffectTechniqueCollection techniques = new EffectTechniqueCollection();

        /// <summary>
        /// A blank effect; its current technique is an unnamed one until another is chosen.
        /// </summary>
        internal Effect()
        {
            CurrentTechnique = techniques[string.Empty];
        }

        public EffectParameterCollection Parameters
        {
            get { return parameters; }
        }

        public EffectTechniqueCollection Techniques
        {
            get { return techniques; }
        }

        public EffectTechnique CurrentTechnique { get; set; }

        /// <summary>
        /// A new effect with the same parameter values and the same current technique name.
        /// </summary>
        public virtual Effect Clone(GraphicsDevice device)
        {
            Effect clone = new Effect();
            parameters.CopyTo(clone.parameters);
            clone.CurrentTechnique = clone.techniques[CurrentTechnique.name];
            return clone;
        }

        public void Begin()
        {
        }

        public void CommitChanges()
        {
        }

        public void End()
        {
        }
    }
}
