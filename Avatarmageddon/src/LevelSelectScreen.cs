/*
 * Runs the level-select menu, where the player picks one of three areas and then starts it or goes
 * back to the main menu. LoadContent loads the fonts and textures, adds the button prompt and
 * starts the menu music. HandleInput moves currentSelection left or right with wrap-around,
 * skipping areas that LevelLocked reports as locked, and either starts the chosen area or returns
 * to the main menu. Draw reads the same currentSelection to place the glow and show the area name.
 * LevelLocked is shared by input and drawing, so the areas the cursor skips are the same ones
 * shown with the locked overlay.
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
using ObdaRix.Input;
using ObdaRix.Sound;

namespace Avatarmageddon
{
	class LevelSelectScreen : GameScreen
	{
		#region Constants

		/// <summary>
		/// Number of selectable areas, which sets the size of texAreas and areaNames, the
		/// wrap-around modulus and the thumbnail loop count.
		/// </summary>
		private const int SIZE = 3;
		private const string MOVE_CUE = "Menu_Move";
		private const string ACCEPT_CUE = "Menu_Accept";

		#endregion

        #region Fields

		private SpriteFont fontLarge;
        private SpriteFont fontSmall;
        private Texture2D texBackground;
		private Texture2D texTitle;
        private Texture2D texBezels;
        private Texture2D texThumbnailGlow;
        private Texture2D texThumbnailLocked;
        /// <summary>
        /// Zero-based index into texAreas and areaNames; it is kept in the range 0 to SIZE-1 by the
        /// modular steps in HandleInput.
        /// </summary>
        private int currentSelection;

        private Texture2D[] texAreas = new Texture2D[SIZE];
        /// <summary>
        /// Entries are matched by index with texAreas and with level numbers, where index i is
        /// level i+1.
        /// </summary>
        private string[] areaNames = new string[SIZE]
        {
            "Breecher's Island",
            "Dust Shard",
            "White Saddle"
        };
        
        #endregion

        #region Constructor

        public LevelSelectScreen()
		{
        }

		#endregion

        #region Screen Overrides

		/// <summary>
		/// Initialize
		/// </summary>
		public override void Initialize()
		{
            // Starts on the first area.
            currentSelection = 0;
		}

		/// <summary>
		/// LoadContent
		/// </summary>
		public override void LoadContent()
		{
			ContentManager Content = GameCore.Game.Content;

			#region Load Assets

            fontLarge = GameCore.FontManager.GetSpriteFont("fonts/HUDLarge");
            fontSmall = GameCore.FontManager.GetSpriteFont("fonts/HUDMedium");

            texBackground = Content.Load<Texture2D>("images/menus/menuBackground");
            texTitle = Content.Load<Texture2D>("images/menus/gameTitle");
            texBezels = Content.Load<Texture2D>("images/menus/thumbnailBezelsSmall");
            texThumbnailGlow = Content.Load<Texture2D>("images/menus/areathumbnails/thumbnailGlow");
            texThumbnailLocked = Content.Load<Texture2D>("images/menus/areathumbnails/thumbnailLocked");
            texAreas[0] = Content.Load<Texture2D>("images/menus/areathumbnails/BreechersIsland");
            texAreas[1] = Content.Load<Texture2D>("images/menus/areathumbnails/DustShard");
            texAreas[2] = Content.Load<Texture2D>("images/menus/areathumbnails/WhiteSaddle");

            #endregion

            // The ActionPrompt is built with this screen as its first argument.
            GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower2,
                new ActionPrompt(this, "", Buttons.LeftStick, 
                "Select Location     ", Buttons.A, "Play"));

            GameCore.SoundManager.PlayMusic("Music_Menu", false);
			
			base.LoadContent();
		}

        /// <summary>
        /// HandleInput
        /// </summary>
        public override void HandleInput()
        {
            InputManager input = GameCore.InputManager;
            SoundManager sound = GameCore.SoundManager;

            // The branches are exclusive, so at most one move, select or cancel is handled per
            // call, checked in this order.
            if (input.MenuLeft)
            {
                sound.PlayCue(MOVE_CUE);

                //-- Skip locked levels..

                do
                {
                    // SIZE is added before the modulus because C# % keeps the sign of the
                    // dividend, so -1 % 3 would be -1. Example: from 0, (0 - 1 + 3) % 3 = 2,
                    // wrapping to the last area.
                    currentSelection = (currentSelection - 1 + SIZE) % SIZE;
                } while (LevelLocked(currentSelection));
            }
            else if (input.MenuRight)
            {
                sound.PlayCue(MOVE_CUE);

                //-- Skip locked levels..

                do
                {
                    // Example: from 2, (2 + 1) % 3 = 0, wrapping to the first area; the loop
                    // repeats while the new index is locked.
                    currentSelection = (currentSelection + 1) % SIZE;
                } while (LevelLocked(currentSelection));
            }
            else if (input.MenuSelect)
            {
                sound.PlayCue(ACCEPT_CUE);
                StartLevel(currentSelection);
            }
            else if (input.MenuCancel)
            {
                // Cancel plays the same cue as accept.
                sound.PlayCue(ACCEPT_CUE);
                OnCancel();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// OnCancel
        /// </summary>
        void OnCancel()
        {
            this.ExitScreen();
            GameCore.ScreenManager.AddScreen(new MainMenuScreen());
        }

        /// <summary>
        /// StartLevel
        /// </summary>
        void StartLevel(int areaIndex)
        {
            this.ExitScreen();

            // The play mode is read before the reset and written back after it, so the mode chosen
            // earlier survives ResetCurrentGameData whatever that call does to it.
            PlayMode savedPlayMode = MyGameCore.GameManager.PlayMode;
            MyGameCore.GameManager.GameStats.ResetCurrentGameData();
            
            MyGameCore.GameManager.PlayMode = savedPlayMode;
            // Level numbers are one-based, so area index 0 starts level 1, matching the level + 1
            // used in LevelLocked.
            MyGameCore.GameManager.CurrentLevelNumber = areaIndex + 1;
            GameCore.ScreenManager.AddScreen(new GameplayScreen());
        }

        #endregion


        #region Draw

        /// <summary>
        /// Draw
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = GameCore.ScreenManager.SpriteBatch;
            Viewport viewport = GameCore.Viewport;


            sb.Draw(texBackground, Vector2.Zero, Color.White);

            // The title is centred horizontally and placed 10% of the spare vertical space down
            // from the top.
            Vector2 pos = new Vector2(
                (viewport.Width - texTitle.Width) * 0.5f,
                (viewport.Height - texTitle.Height) * 0.1f);

            // The title jitters on a frame with probability elapsed seconds / 0.5. At 60 frames
            // per second that is about 0.033 per frame, which works out to roughly two jitters a
            // second at any frame rate.
            if (GameCore.Random.NextDouble() < gameTime.GetElapsedSeconds() / 0.5)
            {
                // The offset is in the range -4 to just under +4 pixels on each axis.
                pos.X += (float)(GameCore.Random.NextDouble() * 8 - 4);
                pos.Y += (float)(GameCore.Random.NextDouble() * 8 - 4);
            }

            sb.Draw(texTitle, pos.ToIntVector(), Color.White);

            //-- Draw the Select Location prompt

            pos = new Vector2(84, 262);
            sb.Draw(texBezels, pos.ToIntVector(), Color.White);
            
            string heading = "Select Artifact Location";
            Vector2 sizeVec = fontLarge.MeasureString(heading);
 
            // The heading is centred horizontally and placed 29% of the way down the spare
            // vertical space. The area name below uses 77%.
            pos = new Vector2(
                viewport.X + (viewport.Width - sizeVec.X) * 0.5f,
                viewport.Y + (viewport.Height - sizeVec.Y) * 0.29f);

            sb.DrawString(fontLarge, heading, pos.ToIntVector(), MyGameCore.GameManager.ColorBlue);

            sizeVec = fontSmall.MeasureString(areaNames[currentSelection]);
            pos = new Vector2(
                viewport.X + (viewport.Width - sizeVec.X) * 0.5f,
                viewport.Y + (viewport.Height - sizeVec.Y) * 0.77f);

            sb.DrawString(fontSmall, areaNames[currentSelection], pos.ToIntVector(), MyGameCore.GameManager.ColorRed);

            //-- Draw the area thumbnails

            pos = new Vector2(108, 284);
            // The glow is drawn before the thumbnail so the thumbnail covers its centre. It is
            // offset 10 pixels up and left from the thumbnail position. Thumbnails start at (108,
            // 284) and are spaced 365 pixels apart horizontally.
            for (int i = 0; i < SIZE; ++i)
            {
                if (currentSelection == i)
                    sb.Draw(texThumbnailGlow, new Vector2(pos.X - 10, pos.Y - 10), Color.White);

                sb.Draw(texAreas[i], pos, Color.White);
                if (LevelLocked(i))
                {
                    // The locked overlay is drawn on top of the thumbnail at the same position.
                    sb.Draw(texThumbnailLocked, pos, Color.White);
                }
                pos.X += 365;
            }
        }

        /// <summary>
        /// LevelLocked
        /// </summary>
        bool LevelLocked(int level)
        {
            // In trial mode every area except index 0 is reported locked. Index 0, and every area
            // outside trial mode, depends on whether GameStats has unlocked the matching one-based
            // level.
            bool trialMode = Utils.IsTrialMode();

            //-- For the trial, just have level #1 unlocked...

            if ((trialMode) && (level != 0))
            {
                return true;
            }

            return !MyGameCore.GameManager.GameStats.IsLevelUnlocked(level + 1);
        }

        #endregion
    }
}
