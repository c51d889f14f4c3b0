// Stand-in for the XNA Framework 3.1 (the game's host): a vertex with position and colour.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A vertex with a position and a colour (16 bytes).
    /// </summary>
    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }

        public static int SizeInBytes
        {
            get { return 16; }
        }
    }
}
