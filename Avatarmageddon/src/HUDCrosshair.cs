/*
 * Draws a crosshair sprite at the centre of the camera's viewport as part of the HUD. LoadContent
 * must run before Draw, because it loads the texture and works out the midpoint that Draw uses as
 * the sprite's origin.
 */
#region Using statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;
using ObdaRix.World;
using ObdaRix.Helper;
using Avatarmageddon_Data;
using ObdaRix_Data;
#endregion

namespace Avatarmageddon
{
    /// <summary>
    /// Displays where the weapon is currently aiming.
    /// </summary>
    class HUDCrosshair : HUDObject
    {
        #region Fields

        Texture2D textureCrosshair;
        Vector2 rotationOrigin;

        #endregion

        #region Initialization and Reset
        public HUDCrosshair(HUD hud, float zDepth, string _name)
            : base(hud, zDepth, _name)
        {      
            Reset();
        }

        public override void LoadContent(ContentManager content)
        {
            textureCrosshair = content.Load<Texture2D>("images/hud/crosshair");
            // The texture's half-size is used as the origin so the sprite is centred on the draw
            // point; for example, a 64x64 texture gets origin (32, 32), so its middle lands on the
            // viewport centre.
            rotationOrigin = new Vector2(textureCrosshair.Width * 0.5f, textureCrosshair.Height * 0.5f);
        }
        #endregion

        #region Update and Draw methods

        /// <summary>
        /// Draw crosshair
        /// </summary>
        public override void Draw(Camera camera)
        {
            // Rotation 0 and scale 1 draw the texture unchanged, and the position is always the
            // viewport centre, so the crosshair never moves with the aim.
            ObdaRix.GameCore.ScreenManager.SpriteBatch.Draw(textureCrosshair, 
                camera.Viewport.GetCenter(), null, Color.White, 0, rotationOrigin, 1, SpriteEffects.None, 0);
        }

        #endregion
    }
}
