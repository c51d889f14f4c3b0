/*
 * Builds circles on the ellipse shape by passing the one radius as both radii to the matching
 * ellipse initializer, forwarding the colors and segment count unchanged.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ObdaRix.Resource;
using ObdaRix.World;

namespace ObdaRix.Render {
	public class ShapeCircle : ShapeEllipse {

		public ShapeCircle() 
		{ }

		public void Initialize(string textureName, float radius) {
			Initialize(textureName, radius, radius);
		}

		public void Initialize(string textureName, float radius, Color inner, Color outer) {
			Initialize(textureName, radius, radius, inner, outer);
		}
		
		public void Initialize(string textureName, float radius, Color inner, Color outer, int _numSegments) {
			Initialize(textureName, radius, radius, inner, outer, _numSegments);
		}
	}
}
