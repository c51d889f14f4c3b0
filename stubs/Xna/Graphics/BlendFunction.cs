// Stand-in for the XNA Framework 3.1 (the game's host): the blend operation of the render state.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// How source and destination colours are combined.
    /// </summary>
    public enum BlendFunction
    {
        Add = 1
    }
}
