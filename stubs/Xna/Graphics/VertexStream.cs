// Stand-in for the XNA Framework 3.1 (the game's host): one vertex stream of the device.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A vertex input of the device; keeps the buffer, offset and stride it is given.
    /// </summary>
    public class VertexStream
    {
        internal VertexBuffer vertexBuffer;
        internal int offsetInBytes;
        internal int vertexStride;

        internal VertexStream()
        {
        }

        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
            vertexBuffer = vb;
            this.offsetInBytes = offsetInBytes;
            this.vertexStride = vertexStride;
        }
    }
}
