/*
 * Builds a hollow circle as a hollow ellipse with equal radii: every Initialize overload passes
 * radius twice to the matching base Initialize, together with the thickness and any colours or
 * segment count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Render;

namespace ObdaRix.Render
{
    public class ShapeHollowCircle : ShapeHollowEllipse
    {
        public ShapeHollowCircle()
            : base()
        {
        }

        #region Initialize

        public void Initialize(string textureName, float radius, float thickness)
        {
            base.Initialize(textureName, radius, radius, thickness);
        }

        public void Initialize(string textureName, float radius, float thickness, Color inner, Color outer)
        {
            base.Initialize(textureName, radius, radius, thickness, inner, outer);
        }

        /// <summary>
        /// The segment count goes to the ellipse code unchanged.
        /// </summary>
        public void Initialize(string textureName, float radius, float thickness, Color inner, Color outer, int _numSegments)
        {
            base.Initialize(textureName, radius, radius, thickness, inner, outer, _numSegments);
        }
        #endregion
    }
}
