// Stand-in for the XNA Framework 3.1 (the game's host): parameters shared between effects.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A pool of parameters shared between effects.
    /// </summary>
    public class EffectPool
    {
    }
}
