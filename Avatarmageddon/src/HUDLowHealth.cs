/*
 * Fades a full-viewport low-health overlay in as the first player's health drops below half.
 * Update turns the health proportion into the alpha of a red tint, and Draw stretches the texture
 * over each camera's viewport only while that alpha is above zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Render;
using ObdaRix.Helper;
using ObdaRix.View;

using Avatarmageddon_Data;

namespace Avatarmageddon
{
    class HUDLowHealth : HUDObject
    {
        private Texture2D lowHealth;

        private Vector2 rotationOrigin;
        private Color color;

        public HUDLowHealth(HUD hud, float zDepth, string _name)
            : base(hud, zDepth, _name)
        {
            Reset();
        }

        public override void Reset()
        {
            // Alpha starts at zero, so nothing is drawn until the first Update.
            color = new Color(MyGameCore.GameManager.ColorRed, byte.MinValue);
        }

        public override void LoadContent(ContentManager content)
        {
            lowHealth = content.Load<Texture2D>("images/hud/lowHealth");
            rotationOrigin = new Vector2(lowHealth.Width * 0.5f, lowHealth.Height * 0.5f);
        }

        public override void Update()
        {
            GameplayScreen gs = MyGameCore.GameManager.GameplayScreen;
            float threshold = 0.5f;
            float healthProportion = gs.Player1.HealthProportion;
            // Alpha rises from 0 at half health to 1 at zero health: at health 0.25, (0.75 × 2) −
            // 1 = 0.5, which gives A = 127 after the cast. Above half health the result is
            // negative and is clamped to 0.
            float alpha = Math.Max(0.0f, (1.0f-healthProportion) * (1.0f/threshold) - 1.0f);

            color.A = (byte)(alpha * byte.MaxValue);
        }

        public override void Draw(Camera camera)
        {
            if (color.A > 0)
            {
                SpriteBatch sb = GameCore.ScreenManager.SpriteBatch;
                Rectangle r = new Rectangle(camera.Viewport.X, camera.Viewport.Y, camera.Viewport.Width, camera.Viewport.Height);
                sb.Draw(lowHealth, r, null, color);
            }
        }
    }
}
