/*
 * Defines a custom vertex format carrying a position, a normal and two four-component texture
 * channels. Sequential layout keeps the fields in declaration order, and the VertexElements table
 * describes that same layout to the graphics device, so its offsets must stay in step with the
 * field order and types.
 */
using System.Runtime.InteropServices;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
    /*************************************************************************/
    /*                                              Vertex Declaration                                            */
    /*************************************************************************/
    [StructLayout(LayoutKind.Sequential)]
    public struct VertexMultitextured
    {
        public Vector3 Position;
        public Vector3 Normal;
        /// <summary>
        /// Matches the element with TextureCoordinate usage index 0.
        /// </summary>
        public Vector4 TextureCoordinate;
        /// <summary>
        /// Matches the element with TextureCoordinate usage index 1.
        /// </summary>
        public Vector4 TexWeights;

        /// <summary>
        /// 3 + 3 + 4 + 4 = 14 floats at 4 bytes each gives a 56-byte stride.
        /// </summary>
        public static int SizeInBytes = (3 + 3 + 4 + 4) * sizeof(float);
        /// <summary>
        /// Offsets are 0, 12, 24 and 40 bytes, each the count of floats before that field times
        /// four, and every element reads from stream 0.
        /// </summary>
        public static VertexElement[] VertexElements = new VertexElement[]
            {
                new VertexElement( 0, 0,  VertexElementFormat.Vector3,
                VertexElementMethod.Default, VertexElementUsage.Position, 0 ),
                new VertexElement( 0, sizeof(float) * 3, VertexElementFormat.Vector3,
                VertexElementMethod.Default, VertexElementUsage.Normal, 0 ),
                new VertexElement( 0, sizeof(float) * (3 + 3), VertexElementFormat.Vector4,
                VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0 ),
                new VertexElement( 0, sizeof(float) * (3 + 3 + 4), VertexElementFormat.Vector4,
                VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 1 )
            };

    }

}
