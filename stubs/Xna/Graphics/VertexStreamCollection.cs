// Stand-in for the XNA Framework 3.1 (the game's host): the device's vertex streams.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The device's 16 vertex streams.
    /// </summary>
    public class VertexStreamCollection
    {
        private readonly VertexStream[] streams = new VertexStream[16];

        internal VertexStreamCollection()
        {
            for (int i = 0; i < streams.Length; i++)
                streams[i] = new VertexStream();
        }

        public VertexStream this[int index]
        {
            get { return streams[index]; }
        }
    }
}
