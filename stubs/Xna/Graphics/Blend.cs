// Stand-in for the XNA Framework 3.1 (the game's host): the blend factors of the render state.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Blend factors for source and destination colours.
    /// </summary>
    public enum Blend
    {
        One = 2,
        SourceAlpha = 5,
        InverseSourceAlpha = 6
    }
}
