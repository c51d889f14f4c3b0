// Stand-in for the XNA Framework 3.1 (the game's host): the size of an index.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Size of one entry of an index buffer.
    /// </summary>
    public enum IndexElementSize
    {
        SixteenBits = 0
    }
}
