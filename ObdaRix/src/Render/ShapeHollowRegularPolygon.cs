/*
 * Makes hollow regular polygons from the hollow ellipse shape: the radius goes in as both radii,
 * and the side count goes last, after the colors.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ObdaRix.Resource;
using ObdaRix.World;

namespace ObdaRix.Render {
	public class ShapeHollowRegularPolygon : ShapeHollowEllipse {

		public ShapeHollowRegularPolygon() 
		{ }

		public void Initialize(string textureName, float radius, float thickness, int numSides) {
			// Both colors default to white here.
			Initialize(textureName, radius, radius, thickness, Color.White, Color.White, numSides);
		}

		public void Initialize(string textureName, float radius, float thickness, int numSides, Color inner, Color outer) {
			Initialize(textureName, radius, radius, thickness, inner, outer, numSides);
		}
	}
}
