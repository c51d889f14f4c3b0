/*
 * A regular polygon is an ellipse with equal half-axes whose side count becomes the fan's segment
 * count, so 6 sides give a hexagon with one corner at the top; fewer than 3 sides become 3.
 */
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
  public class ShapeRegularPolygon : ShapeEllipse
  {
    public ShapeRegularPolygon()
    {
    }

    public void Initialize(string textureName, float radius, int numSides)
    {
      Initialize(textureName, radius, radius, Color.White, Color.White, numSides);
    }
    public void Initialize(string textureName, float radius, int numSides, Color inner, Color outer)
    {
      Initialize(textureName, radius, radius, inner, outer, numSides);
    }
  }
}
