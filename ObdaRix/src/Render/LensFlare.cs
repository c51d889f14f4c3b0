using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace ObdaRix.Render
{
    /// <summary>
    /// Glow sprite drawn in screen space where the sun appears. The sun lies along
    /// -LightDirection, infinitely far away, so its place on screen depends only on the camera's
    /// orientation.
    /// </summary>
    public class LensFlare : RenderNode
    {
        private Texture2D glowTexture;
        private float glowSize;
        private Vector3 lightDirection;

        /// <summary>
        /// Width and height of the glow sprite, in pixels
        /// </summary>
        public float GlowSize
        {
            get { return glowSize; }
            set { glowSize = value; }
        }

        /// <summary>
        /// Direction the sunlight travels; the sun is in the opposite direction
        /// </summary>
        public Vector3 LightDirection
        {
            get { return lightDirection; }
            set { lightDirection = value; }
        }

        /// <summary>
        /// RenderNode's constructor and the pool's Reset both end here, so the node is always 2D.
        /// </summary>
        public override void OnReset()
        {
            glowTexture = null;
            Is2D = true;
        }

        public void Initialize()
        {
            glowTexture = GameCore.Game.Content.Load<Texture2D>("images/lensflare/glow");
        }

        public override void Draw2D(Camera camera, SpriteBatch spriteBatch)
        {
            // Nothing is drawn while the sun is behind the camera.
            Vector3 sunDirection = -lightDirection;
            if (Vector3.Dot(sunDirection, camera.Forward) <= 0.0f)
                return;

            // A point one unit from the camera towards the sun projects to the same place as the
            // sun itself. Project gives back buffer coordinates, while the sprite batch draws
            // relative to the camera's viewport.
            Viewport viewport = camera.Viewport;
            Vector3 screenPos = viewport.Project(camera.Position + sunDirection, camera.Projection, camera.View, Matrix.Identity);
            Rectangle destination = new Rectangle(
                (int)(screenPos.X - viewport.X - glowSize * 0.5f),
                (int)(screenPos.Y - viewport.Y - glowSize * 0.5f),
                (int)glowSize, (int)glowSize);

            spriteBatch.Draw(glowTexture, destination, Color.White);
        }
    }
}
