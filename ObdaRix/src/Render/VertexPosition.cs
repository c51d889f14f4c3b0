using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
    /// <summary>
    /// A vertex that holds only a position, for geometry whose look comes from the position alone
    /// such as the sky box cube.
    /// </summary>
    public struct VertexPosition
    {
        /// <summary>
        /// One Vector3, 12 bytes.
        /// </summary>
        public const int SizeInBytes = sizeof(float) * 3;

        public Vector3 Position;

        public static readonly VertexElement[] VertexElements = new VertexElement[]
            {
                new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            };

        public VertexPosition(Vector3 position)
        {
            Position = position;
        }
    }
}
