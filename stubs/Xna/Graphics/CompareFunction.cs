// Stand-in for the XNA Framework 3.1 (the game's host): comparisons of the depth, stencil and alpha tests.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Comparison used by the alpha and stencil tests.
    /// </summary>
    public enum CompareFunction
    {
        Equal = 3,
        Greater = 5
    }
}
