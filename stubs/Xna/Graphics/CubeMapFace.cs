// Stand-in for the XNA Framework 3.1 (the game's host): the six faces of a cube map.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Faces of a cube map, numbered 0 to 5.
    /// </summary>
    public enum CubeMapFace
    {
        PositiveX = 0,
        NegativeX = 1,
        PositiveY = 2,
        NegativeY = 3,
        PositiveZ = 4,
        NegativeZ = 5
    }
}
