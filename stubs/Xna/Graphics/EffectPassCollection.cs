// Stand-in for the XNA Framework 3.1 (the game's host): the passes of a technique.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The passes of a technique: one pass.
    /// </summary>
    public class EffectPassCollection
    {
        private readonly EffectPass[] passes = new EffectPass[] { new EffectPass() };

        internal EffectPassCollection()
        {
        }

        public int Count
        {
            get { return passes.Length; }
        }

        public EffectPass this[int index]
        {
            get { return passes[index]; }
        }
    }
}
