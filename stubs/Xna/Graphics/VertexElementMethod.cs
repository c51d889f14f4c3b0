// Stand-in for the XNA Framework 3.1 (the game's host): tessellation methods of vertex elements.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Tessellation method of one vertex element.
    /// </summary>
    public enum VertexElementMethod
    {
        Default = 0
    }
}
