/*
 * Shows a full-viewport overlay asking for a controller reconnect, and closes itself when the
 * input manager raises AllControllersReconnected. The handler is attached in the constructor and
 * removed in OnDestroy, so each instance holds the subscription from creation until it is
 * destroyed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Screen;
using ObdaRix.Graphics;

namespace Avatarmageddon
{
    public class DisconnectScreen : GameScreen
    {
        #region Fields
        private SpriteFont fontText;
        private Texture2D backgroundTexture;
        #endregion

        public DisconnectScreen() : base(ScreenType.Disconnect, ScreenAlphaType.Opaque) 
        {
            // Subscribed in the constructor and removed in OnDestroy.
            GameCore.InputManager.AllControllersReconnected += OnAllControllersReconnected;
        }

        public override void OnDestroy()
        {
            GameCore.InputManager.AllControllersReconnected -= OnAllControllersReconnected;
        }

        public override void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;

            fontText = GameCore.FontManager.GetSpriteFont("fonts/HUDLarge");

            backgroundTexture = content.Load<Texture2D>("images/black");

            base.LoadContent();
        }

        /// <summary>
        /// Exiting here removes the prompt as soon as the input manager reports every controller
        /// back.
        /// </summary>
        private void OnAllControllersReconnected(object sender, EventArgs e)
        {
            ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            string text = "Please reconnect controller";
            Viewport viewport = GameCore.Viewport;
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;

            Vector2 textSize = fontText.MeasureString(text);
            Vector2 pos = new Vector2((viewport.Width - textSize.X) * .5f, (viewport.Height - textSize.Y) * .5f);
            // The black texture is stretched over the whole viewport with a tint of 0.8 alpha, and
            // the message is centered both ways on top of it.
            Color backgroundColor = new Color(Color.White, .8f);
            spriteBatch.Draw(backgroundTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), backgroundColor);
            spriteBatch.DrawString(fontText, text, pos.ToIntVector(), Color.White);
        }
    }
}
