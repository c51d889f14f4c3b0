/*
 * Holds per-vertex particle data, along with the vertex element table that describes its layout to
 * the graphics device.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render {

	internal struct VertexParticle {

		/// <summary>
		/// 12 bytes of position, 12 of velocity, 4 of packed color and 4 of time give 32, matching
		/// the offsets 0, 12, 24 and 28 below.
		/// </summary>
		public const int SizeInBytes = 4 * 8;

		public Vector3 Position;
		public Vector3 Velocity;
		public Color	Random;
		public float	Time;


		/// <summary>
		/// Velocity travels in the Normal slot and Time in the first TextureCoordinate slot, so the
		/// shader inputs must use those semantics.
		/// </summary>
		public static readonly VertexElement[] VertexElements = new VertexElement[] {
			new VertexElement(0,  0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position,   0),
			new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal,     0),
			new VertexElement(0, 24, VertexElementFormat.Color,   VertexElementMethod.Default, VertexElementUsage.Color,      0),
			new VertexElement(0, 28, VertexElementFormat.Single,  VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
		};

	}

}
