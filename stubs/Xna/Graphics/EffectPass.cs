// Stand-in for the XNA Framework 3.1 (the game's host): one pass of an effect technique.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A rendering pass; Begin and End set no shader, as nothing is drawn.
    /// </summary>
    public class EffectPass
    {
        internal EffectPass()
        {
        }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }
}
