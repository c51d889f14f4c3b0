// Stand-in for the XNA Framework 3.1 (the game's host): stencil operations.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// What the stencil test does to the stencil buffer.
    /// </summary>
    public enum StencilOperation
    {
        Increment = 7
    }
}
