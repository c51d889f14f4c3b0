// Stand-in for the XNA Framework 3.1 (the game's host): the layout of a vertex.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Describes the elements of one vertex to the device.
    /// </summary>
    public class VertexDeclaration : GraphicsResource
    {
        internal readonly VertexElement[] elements;

        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
            this.elements = elements;
        }
    }
}
