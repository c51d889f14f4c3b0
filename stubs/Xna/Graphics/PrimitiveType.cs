// Stand-in for the XNA Framework 3.1 (the game's host): the kinds of primitives drawn.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// How vertices are joined into primitives.
    /// </summary>
    public enum PrimitiveType
    {
        PointList = 1,
        LineList = 2,
        LineStrip = 3,
        TriangleList = 4,
        TriangleStrip = 5,
        TriangleFan = 6
    }
}
