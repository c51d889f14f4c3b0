// Stand-in for the XNA Framework 3.1 (the game's host): the meanings of vertex elements.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// What a vertex element is used for.
    /// </summary>
    public enum VertexElementUsage
    {
        Position = 0,
        Normal = 3,
        TextureCoordinate = 5,
        Color = 10
    }
}
