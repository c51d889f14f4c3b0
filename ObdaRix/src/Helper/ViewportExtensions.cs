/*
 * Gives a viewport's centre in screen coordinates, including its offset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Helper
{
    public static class ViewportExtensions
    {
        public static Vector2 GetCenter(this Viewport viewport)
        {
            // For X=640 and Width=640, the centre x is 640 + 320 = 960.
            return new Vector2(viewport.X + viewport.Width * 0.5f, viewport.Y + viewport.Height * 0.5f);
        }
    }
}
