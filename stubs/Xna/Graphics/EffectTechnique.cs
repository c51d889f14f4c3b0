// Stand-in for the XNA Framework 3.1 (the game's host): one technique of an effect.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A named technique with one pass.
    /// </summary>
    public class EffectTechnique
    {
        internal readonly string name;
        private readonly EffectPassCollection passes = new EffectPassCollection();

        internal EffectTechnique(string name)
        {
            this.name = name;
        }

        public EffectPassCollection Passes
        {
            get { return passes; }
        }
    }
}
