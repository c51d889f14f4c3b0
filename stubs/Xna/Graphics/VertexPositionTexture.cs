// Stand-in for the XNA Framework 3.1 (the game's host): a vertex with position and texture coordinate.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A vertex with a position and a texture coordinate (20 bytes).
    /// </summary>
    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
        };

        public VertexPositionTexture(Vector3 position, Vector2 textureCoordinate)
        {
            Position = position;
            TextureCoordinate = textureCoordinate;
        }

        public static int SizeInBytes
        {
            get { return 20; }
        }
    }
}
