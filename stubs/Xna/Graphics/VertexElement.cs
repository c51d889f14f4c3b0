// Stand-in for the XNA Framework 3.1 (the game's host): one element of a vertex layout.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// One element of a vertex: where it sits, its data type and what it means.
    /// </summary>
    public struct VertexElement
    {
        internal readonly short stream;
        internal readonly short offset;
        internal readonly VertexElementFormat elementFormat;
        internal readonly VertexElementMethod elementMethod;
        internal readonly VertexElementUsage elementUsage;
        internal readonly byte usageIndex;

        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
            this.stream = stream;
            this.offset = offset;
            this.elementFormat = elementFormat;
            this.elementMethod = elementMethod;
            this.elementUsage = elementUsage;
            this.usageIndex = usageIndex;
        }
    }
}
