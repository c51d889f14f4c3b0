/*
 * Draws a texture at the center of the camera viewport, scaling it linearly from 0 to full size
 * over growTime seconds after each Reset. LoadContent must run before Draw. It loads the texture
 * and sets its center as the origin, so the texture grows around its middle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.View;

namespace Avatarmageddon
{
    internal class HUDSplashTexture : HUDObject
    {
        private Texture2D texture;
        private Vector2 rotationOrigin;

        private float growTime;
        private float growTimeRemaining;
        private float size;

        private string textureName;

        public HUDSplashTexture(HUD hud, float zDepth, string _name, float _growTime, string _textureName)
            : base(hud, zDepth, _name)
        {
            growTime = _growTime;
            textureName = _textureName;

            Reset();
        }

        public override void Reset()
        {
            growTimeRemaining = growTime;
            size = 0;
        }

        public override void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>(textureName);
            rotationOrigin = new Vector2(texture.Width * .5f, texture.Height * .5f);
        }

        public override void Update()
        {
            growTimeRemaining -= GameCore.GameTime.GetElapsedSeconds();

            // Remaining time over growTime falls from 1 to 0, so the lerp gives a scale rising
            // from 0 to 1. With growTime 0.5 and 0.2 s elapsed, 0.3 / 0.5 = 0.6, so size is 0.4.
            // Once time runs out, or when growTime is 0, size is 1 and no division happens.
            size = growTimeRemaining > 0 ?
            MathHelper.Lerp(1f, 0f, growTimeRemaining / growTime) :
            1f;
        }

        public override void Draw(Camera camera)
        {
            Vector2 pos;

            Viewport viewport = camera.Viewport;
            pos = new Vector2(viewport.Width * .5f, camera.Viewport.Height * .5f);
            GameCore.ScreenManager.SpriteBatch.Draw(texture, pos.ToIntVector(), null, Color.White, 0.0f, rotationOrigin, size, SpriteEffects.None, 0.0f);
        }
    }
}
