/*
 * Shows the logo centred over a background for a fixed time, starting the menu music when the
 * content loads. Update counts the time down; when it reaches zero, the screen exits and the main
 * menu is added.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Screen;

namespace Avatarmageddon
{
    public class LogoScreen : GameScreen
    {
        /// <summary>
        /// Scales the logo about its centre when it is drawn.
        /// </summary>
        const float LOGO_SCALE = 1.1f;
        const float DEFAULT_SHOW_TIME = 4.8f;


        Texture2D texLogo;
        Texture2D texBackground;
        Vector2 position;
        Vector2 origin;
        /// <summary>
        /// Seconds left to show the screen; 4.8 by default.
        /// </summary>
        float showDurationRemaining;


        public LogoScreen() : this(DEFAULT_SHOW_TIME) {}

        public LogoScreen(float showTimeSeconds)
    	{
            showDurationRemaining = showTimeSeconds;
        }

        public override void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;

            texLogo = content.Load<Texture2D>("images/menus/logo");
            texBackground = content.Load<Texture2D>("images/menus/menuBackground");

            // The viewport's centre paired with the texture's centre origin keeps the logo
            // centred; a 1280x720 viewport gives (640, 360).
            position = new Vector2(GameCore.Viewport.Width * 0.5f, GameCore.Viewport.Height * 0.5f);
            origin = new Vector2(texLogo.Width * 0.5f, texLogo.Height * 0.5f);

            StartMusic();
            base.LoadContent();
		}

        void StartMusic()
        {
            GameCore.SoundManager.PlayMusic("Music_Menu", false);
        }

        public override void Update(GameTime gameTime, ScreenState bestAvailableState)
        {
            base.Update(gameTime, bestAvailableState);

            showDurationRemaining -= gameTime.GetElapsedSeconds();
            // Zero or below ends the screen, so a show time of 0 or less leaves after the first
            // Update.
            if (showDurationRemaining <= 0.0f)
            {
                ExitScreen();
                GameCore.ScreenManager.AddScreen(new MainMenuScreen());
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;

            // The background is drawn unscaled at the top-left corner, before the logo so that the
            // logo lies over it.
            spriteBatch.Draw(texBackground, Vector2.Zero, Color.White);
            spriteBatch.Draw(texLogo, position.ToIntVector(), null, Color.White, 0.0f, origin, LOGO_SCALE, SpriteEffects.None, 0.0f);
        }
    }
}
