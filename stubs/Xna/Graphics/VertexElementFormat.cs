// Stand-in for the XNA Framework 3.1 (the game's host): the data types of vertex elements.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Data type of one vertex element.
    /// </summary>
    public enum VertexElementFormat
    {
        Single = 0,
        Vector2 = 1,
        Vector3 = 2,
        Vector4 = 3,
        Color = 4
    }
}
