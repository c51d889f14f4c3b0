using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix;
using ObdaRix.Graphics;
using ObdaRix.Helper;
using ObdaRix.Input;
using ObdaRix.Screen;

namespace Avatarmageddon
{
    /// <summary>
    /// Screen that tells the player they won or lost the level.
    /// </summary>
    public class LevelOverScreen : GameScreen
    {
        #region Constants
        // time (in seconds) the title card fades in for
        private const float FADE_IN_TIME = 0.25f;

        private const float MIN_VIEW_TIME = 0.5f; 

        // cue for "menu accept" sound effect
        private const string ACCEPT_CUE = "Menu_Accept";
        #endregion

        #region Fields
        // result of level completion
        private GameResult gameResult;
       
        // text shown based on game result
        private string titleMessage;
        /// <summary>
        /// Stay null for any result other than won or lost, and Draw then skips both lines.
        /// </summary>
        private string levelMessage;

        // time elapsed on this screen
        private float timeElapsed;

        // whether button press has been shown
        private bool actionPromptShown;
        #endregion

        #region Content
        // font used to draw game text.
        private SpriteFont fontText;
        private SpriteFont fontMessageText;

        // background texture
        private Texture2D backgroundTexture;
        #endregion
        
        #region Screen Functions
        /// <summary>
        /// Constructor.
        /// </summary>
        public LevelOverScreen()
            : base(ScreenAlphaType.Transparent)
        {
            // Read once at construction, so the result must be set on the game manager before this
            // screen is created.
            gameResult = MyGameCore.GameManager.GameResult;
            timeElapsed = 0.0f;

            // set messages
            switch (gameResult)
            {
                case GameResult.LevelWon:
                    titleMessage = "Level Completed";
                    levelMessage = MyGameCore.GameManager.CurrentLevel.LevelName + " successfully defended";
                    break;

                case GameResult.LevelLost:
                    titleMessage = "Level Lost";
                    levelMessage = "You failed to defend the base";
                    break;
            }
        }

        /// <summary>
        /// Load resources.
        /// </summary>
        public override void LoadContent()
        {
            // get content manager
            ContentManager content = GameCore.Game.Content;

            fontText = GameCore.FontManager.GetSpriteFont("fonts/HUDLarge");
            fontMessageText= GameCore.FontManager.GetSpriteFont("fonts/HUDMedium");
            backgroundTexture = content.Load<Texture2D>("images/menus/menuBackground");

            // play music
            GameCore.SoundManager.PlayMusic("Music_Credits");

            base.LoadContent();
        }

        /// <summary>
        /// Handle player input.
        /// </summary>
        public override void HandleInput()
        {
            // get input manager
            InputManager input = GameCore.InputManager;

            // Input is ignored for the first 0.75 seconds so a button still held from gameplay
            // cannot skip the screen; this matches the delay before the prompt appears.
            if (timeElapsed < 0.75f)
            {
                return;
            }
            
            if (input.PauseGame)
            {
                GameCore.ScreenManager.AddScreen(new PauseScreen());
            }
            else if (input.MenuSelect || input.MenuCancel)
            {
                GameCore.SoundManager.PlayCue(ACCEPT_CUE);

                // exit both screens
                ExitScreen();
                // Exits the gameplay screen under this one too before going to the main menu, so
                // no stale gameplay screen stays on the stack.
                MyGameCore.GameManager.GameplayScreen.ExitScreen();
                GameCore.ScreenManager.AddScreen(new MainMenuScreen());
            }
        }

        /// <summary>
        /// Update screen state.
        /// </summary>
        /// <param name="gameTime">Provides timing values.</param>
        public override void Update(GameTime gameTime, ScreenState bestAvailableState)
        {
            base.Update(gameTime, bestAvailableState);

            // update elapsed time
            timeElapsed += gameTime.GetElapsedSeconds();

            // display "press button to continue" message.
            if (timeElapsed > 0.75f && !actionPromptShown)
            {
                actionPromptShown = true;
                ShowAction();
            }
        }
        
        /// <summary>
        /// Show action prompt
        /// </summary>
        private void ShowAction()
        {
            GameCore.ActionPromptManager.AddPrompt(PromptPosition.Center, new ActionPromptBlinking(this, "", Buttons.A, "Continue", 1f, Color.LightGray));
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // calculate area
            Rectangle safeArea = GameCore.TitleSafeArea;

            // get sprite batch
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;

            // calculate fade in value
            float fade = MathHelper.Lerp(0, 1, timeElapsed / FADE_IN_TIME);
            Color color = new Color(Color.White, fade);
            Color fontColor = new Color(MyGameCore.GameManager.ColorBlue, fade);

            // draw background
            spriteBatch.Draw(backgroundTexture, Vector2.Zero, null, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);

            // draw title message
            if (titleMessage != null)
            {
                Vector2 textSize = fontText.MeasureString(titleMessage);
                Vector2 textPosition = new Vector2(safeArea.X + (safeArea.Width - textSize.X) / 2,
                                                   safeArea.Y + (safeArea.Height - textSize.Y) * 0.1f);

                // Snap to whole pixels so the text is not drawn blurred on half-pixel positions.
                spriteBatch.DrawString(fontText, titleMessage, textPosition.ToIntVector(), fontColor);
            }

            // draw level message
            if (levelMessage != null)
            {
                // The won layout puts the level line higher, at 0.42 of the height, leaving room
                // for the score at 0.7.
                float heightFraction = (gameResult == GameResult.LevelWon) ? 0.42f : 0.5f;
                Vector2 textSize = fontMessageText.MeasureString(levelMessage);
                Vector2 textPosition = new Vector2(safeArea.X + (safeArea.Width - textSize.X) / 2,
                                                   safeArea.Y + (safeArea.Height - textSize.Y) * heightFraction);

                spriteBatch.DrawString(fontMessageText, levelMessage, textPosition.ToIntVector(), fontColor);
            }

            // display score
            if (gameResult == GameResult.LevelWon)
            {
                string scoreMessage = "Score: " + MyGameCore.GameManager.Score.CurrentScore;
                Vector2 textSize = fontMessageText.MeasureString(scoreMessage);
                Vector2 textPosition = new Vector2(safeArea.X + (safeArea.Width - textSize.X) / 2,
                                                   safeArea.Y + (safeArea.Height - textSize.Y) * 0.7f);

                spriteBatch.DrawString(fontMessageText, scoreMessage, textPosition.ToIntVector(), fontColor);
            }
        }
        #endregion
    }
}
