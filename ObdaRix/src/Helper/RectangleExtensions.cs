/*
 * Lets a rectangle be tested against a circle by calling the circle's own intersection test.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Helper
{
    public static class RectangleExtensions
    {
        public static bool Intersects(this Rectangle rectangle, Circle circle)
        {
            return circle.Intersects(rectangle);
        }
    }
}
