/*
 * Shows three areas side by side, each with its thumbnail, name and best score, over the menu
 * background and title. LoadContent loads the textures and fonts, fills the area array from the
 * game's stats through LoadScores, starts the menu music and adds a blinking prompt for the B
 * button. Draw then paints the background, a title that shakes now and then, the bezel image and
 * the scores. HandleInput closes the screen on menu cancel. LoadContent must run before Draw,
 * because Draw reads the textures, fonts, names and scores that it sets.
 */
#region Using statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Helper;
using ObdaRix.Input;
using ObdaRix.Screen;
using ObdaRix.Graphics;
#endregion

namespace Avatarmageddon
{
    /// <summary>
    /// Shows the best score for each area.
    /// </summary>
    public class HighScoresScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Cue played when the player leaves this screen with cancel.
        /// </summary>
        const String ACCEPT_CUE = "Menu_Accept";

        Texture2D texTitle;
        Texture2D texBackground;
        Texture2D bezels;

        SpriteFont fontLarge;
        SpriteFont fontSmall;

        /// <summary>
        /// Display data for one area: LoadContent fills the texture, and LoadScores fills the name
        /// and score text.
        /// </summary>
        struct AreaData
        {
            public Texture2D texture;
            public String name;
            public String score;
        }


        /// <summary>
        /// LoadScores and DrawScores both loop this many times, and LoadContent loads exactly three
        /// thumbnails, so changing this count needs matching texture loads.
        /// </summary>
        const int SIZE = 3;
        AreaData[] areas = new AreaData[SIZE];
        #endregion

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public HighScoresScreen()
        {
        }
        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ObdaRix.GameCore.Game.Content;

            texTitle = content.Load<Texture2D>("images/menus/gameTitle");
            texBackground = content.Load<Texture2D>("images/menus/menuBackground");
            bezels = content.Load<Texture2D>("images/menus/thumbnailBezels");

            fontLarge = ObdaRix.GameCore.FontManager.GetSpriteFont("fonts/HUDLarge");
            fontSmall = ObdaRix.GameCore.FontManager.GetSpriteFont("fonts/HUDMedium");

            // load textures
            areas[0].texture = content.Load<Texture2D>("images/menus/areathumbnails/BreechersIsland");
            areas[1].texture = content.Load<Texture2D>("images/menus/areathumbnails/DustShard");
            areas[2].texture = content.Load<Texture2D>("images/menus/areathumbnails/WhiteSaddle");

            // load scores
            LoadScores();
            
            StartMusic();

            // add action prompt
            ObdaRix.GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower2, 
                new ActionPromptBlinking(this, "", Buttons.B, "Return to Main Menu", 1.0f, Color.LightGray));

            base.LoadContent();
        }

        private void LoadScores()
        {
            for (int i = 0; i < SIZE; i++)
            {
                int score = 0;
                // Stats are looked up by 1-based level number, so slot 0 asks for level 1, and the
                // name is written straight into the array element by ref.
                MyGameCore.GameManager.GameStats.GetBestLevelStats(i + 1, ref score, ref areas[i].name);

                // A best score of zero or less counts as not done; for example, 0 shows "not
                // completed" while 1500 shows "1500".
                areas[i].score = (score > 0) ? score.ToString() : "not completed";
            }
        }

        private void StartMusic()
        {
            ObdaRix.GameCore.SoundManager.PlayMusic("Music_Menu", false);
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Responds to user input, returning to the previous screen on cancel.
        /// </summary>
        public override void HandleInput()
        {
            InputManager input = ObdaRix.GameCore.InputManager;
            // Check for cancel input.
            if (input.MenuCancel )
            {
                ObdaRix.GameCore.SoundManager.PlayCue(ACCEPT_CUE);
                this.ExitScreen();
            }
        }
             
        public override void Draw(GameTime gameTime)
        {
            Viewport view = ObdaRix.GameCore.Viewport;
            SpriteBatch spriteBatch = ObdaRix.GameCore.ScreenManager.SpriteBatch;

            // draw background
            spriteBatch.Draw(texBackground, Vector2.Zero, Color.White);

            // The title is centred horizontally and placed one tenth of the free vertical space
            // down; for a 1280x720 view and an 800x200 title, that is (240, 52).
            Vector2 titlePos = new Vector2((view.Width - texTitle.Width) * 0.5f, (view.Height - texTitle.Height) * 0.1f);

            // shake title
            if (ObdaRix.GameCore.Random.NextDouble() < gameTime.GetElapsedSeconds() / 0.5f)
            {
                // NextDouble gives [0, 1), so each axis jitters uniformly within [-4, 4) pixels,
                // for one frame only.
                titlePos.X += (float)ObdaRix.GameCore.Random.NextDouble() * 8 - 4;
                titlePos.Y += (float)ObdaRix.GameCore.Random.NextDouble() * 8 - 4;
            }

            // draw title
            spriteBatch.Draw(texTitle, titlePos.ToIntVector(), Color.White);

            // The bezel is drawn at a fixed pixel spot that does not depend on the viewport size.
            Vector2 bezelPos = new Vector2(85, 218);

            // draw thumnail bezel
            spriteBatch.Draw(bezels, bezelPos.ToIntVector(), Color.White);

            // draw scores
            DrawScores();
        }

        private void DrawScores()
        {
            Viewport view = ObdaRix.GameCore.Viewport;
            SpriteBatch spriteBatch = ObdaRix.GameCore.ScreenManager.SpriteBatch;

            Color nameColor = MyGameCore.GameManager.ColorBlue;
            Color scoreColor = MyGameCore.GameManager.ColorRed;

            // Thumbnails start at a fixed pixel spot and step 365 pixels right for each area, so
            // the three sit at x = 108, 473 and 838.
            Vector2 currentPosition = new Vector2(108.0f, 275.0f);

            for (int i = 0; i < SIZE; i++)
            {
                // draw thumbnail
                spriteBatch.Draw(areas[i].texture, currentPosition, Color.White);

                // draw name
                Vector2 size = fontSmall.MeasureString(areas[i].name);
                // The name is centred over the thumbnail, with its bottom edge on the thumbnail's
                // top edge.
                Vector2 textPos = new Vector2(currentPosition.X + (areas[i].texture.Width - size.X) * 0.5f, currentPosition.Y - size.Y);
                spriteBatch.DrawString(fontSmall, areas[i].name, textPos.ToIntVector(), nameColor);

                // draw score
                size = fontLarge.MeasureString(areas[i].score);
                // The score is centred the same way but starts directly below the thumbnail's
                // bottom edge.
                textPos = new Vector2(currentPosition.X + (areas[i].texture.Width - size.X) * 0.5f, currentPosition.Y + areas[i].texture.Height);
                spriteBatch.DrawString(fontLarge, areas[i].score, textPos.ToIntVector(), scoreColor);

                // move along
                currentPosition.X += 365;
            }
        }

        #endregion
    }
}
