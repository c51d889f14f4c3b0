/*
 * Counts frames as Draw runs and, once more than a second of game time has built up in Update,
 * publishes that count as the rate on screen and restarts it. LoadContent must run before Draw,
 * which uses the batch and font it creates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Helper
{
    public class FrameRateCounter
    {
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;

        int frameRate = 0;
        int frameCounter = 0;
        TimeSpan elapsedTime = TimeSpan.Zero;

        public FrameRateCounter()
        {

        }

        public void LoadContent()
        {          
            spriteBatch = new SpriteBatch(GameCore.Game.GraphicsDevice);
            spriteFont = GameCore.FontManager.GetSpriteFont("fonts/debuglarge");
        }

        public void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;

            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                // Subtracting one second instead of zeroing keeps the overshoot: 1.02 s
                // accumulated leaves 0.02 s toward the next window.
                elapsedTime -= TimeSpan.FromSeconds(1);

                frameRate = frameCounter;
                frameCounter = 0;
            }
        }

        public void Draw(GameTime gameTime)
        {
            frameCounter++;

            string fps = string.Format("fps: {0}", frameRate);

            spriteBatch.Begin();
            spriteBatch.DrawString(spriteFont, fps, new Vector2(33, 33), Color.White);
            spriteBatch.End();
        }
    }
}
