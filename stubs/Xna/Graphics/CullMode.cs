// Stand-in for the XNA Framework 3.1 (the game's host): back-face culling.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Which triangle winding is culled.
    /// </summary>
    public enum CullMode
    {
        CullCounterClockwiseFace = 3
    }
}
