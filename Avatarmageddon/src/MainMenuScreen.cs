/*
 * Builds the main menu from six image entries, each wired to a handler that opens another screen,
 * starts a one-player game or asks before quitting. The constructor sets the layout values and the
 * shared MenuEntry colours. Initialize creates and registers the entries, and LoadContent loads
 * the background and title, adds the move/select prompt and starts the music. Draw paints the
 * background and a title that shakes now and then, then lets the base class draw the entries on
 * top. Cancel does nothing here, so quitting goes through the Quit entry and its yes/no
 * confirmation.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Screen;
using ObdaRix.Input;
using ObdaRix.Helper;
using ObdaRix.Graphics;

namespace Avatarmageddon
{
    /// <summary>
    /// Main menu screen is, well, the main menu
    /// </summary>
    public class MainMenuScreen : MenuScreen
    {
        #region Fields

        const string ACCEPT_CUE = "Menu_Accept";
        const string QUIT_CUE = "Menu_Quit";

        Texture2D texTitle;
        Texture2D myBackgroundTexture;

        MenuEntry startEntry;
        MenuEntry tutorialEntry;
        MenuEntry highScoresEntry;
        MenuEntry optionsEntry;
        MenuEntry creditsEntry;
        MenuEntry quitEntry;
       
        #endregion

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public MainMenuScreen()
        {
            entrySpacing = 1.1f;
            verticalCentering = 0.52f;
            horizontalCentering = 0.45f;

            // These are static MenuEntry fields, so the values set here apply to every entry that
            // reads them, not only this menu's entries.
            MenuEntry.defaultColor = MyGameCore.GameManager.ColorBlue;
            // Selected entries use a lighter and a darker version of the game's red, scaled by 1.2
            // and 0.8.
            MenuEntry.selectedLightColor = MyGameCore.GameManager.ColorRed.Multiply(1.2f);
            MenuEntry.selectedDarkColor = MyGameCore.GameManager.ColorRed.Multiply(0.8f);
            // Because this field is static, the no-blink setting also stays in force for any menu
            // that is opened later.
            MenuEntry.maxScale = MenuEntry.minScale; // don't blink         
        }

        /// <summary>
        /// Initialize menu entries
        /// </summary>
        public override void Initialize()
        {
            // Each entry gets a texture path and the cue to play when it is chosen, and entries go
            // into MenuEntries in the order of the Add calls.
            startEntry = new MenuEntry("images/menus/mainmenu/startEntry", ACCEPT_CUE);
            startEntry.Selected += new EventHandler<EventArgs>(StartEntrySelected);
            MenuEntries.Add(startEntry);

            tutorialEntry = new MenuEntry("images/menus/mainmenu/tutorialEntry", ACCEPT_CUE);
            tutorialEntry.Selected += new EventHandler<EventArgs>(TutorialEntrySelected);
            MenuEntries.Add(tutorialEntry);

            highScoresEntry = new MenuEntry("images/menus/mainmenu/highScoresEntry", ACCEPT_CUE);
            highScoresEntry.Selected += new EventHandler<EventArgs>(HighScoresEntrySelected);
            MenuEntries.Add(highScoresEntry);

            optionsEntry = new MenuEntry("images/menus/mainmenu/optionsEntry", ACCEPT_CUE);
            optionsEntry.Selected += new EventHandler<EventArgs>(OptionsEntrySelected);
            MenuEntries.Add(optionsEntry);

            creditsEntry = new MenuEntry("images/menus/mainmenu/creditsEntry", ACCEPT_CUE);
            creditsEntry.Selected += new EventHandler<EventArgs>(CreditsEntrySelected);
            MenuEntries.Add(creditsEntry);

            // Quit uses its own cue, and its handler asks for confirmation instead of exiting at
            // once.
            quitEntry = new MenuEntry("images/menus/mainmenu/quitEntry", QUIT_CUE);
            quitEntry.Selected += new EventHandler<EventArgs>(OnQuit);
            MenuEntries.Add(quitEntry);

            // reset player 2
            ObdaRix.GameCore.InputManager.ResetPlayer(PlayerIndex.Two);
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ObdaRix.GameCore.Game.Content;

            // load textures
            myBackgroundTexture = content.Load<Texture2D>("images/menus/menuBackground");
            texTitle = content.Load<Texture2D>("images/menus/gameTitle");

            // add action prompt
            ObdaRix.GameCore.ActionPromptManager.AddPrompt(
                PromptPosition.Lower2, 
                new ActionPrompt(this, "", Buttons.LeftStick, "Move     ", Buttons.A, "Select"));

            StartMusic();
            
            base.LoadContent();
        }
        #endregion

        #region Menu handling
        private void StartMusic()
        {
            ObdaRix.GameCore.SoundManager.PlayMusic("Music_Menu", false);
        }

        private void StartEntrySelected(object sender, EventArgs e)
        {
            // remove menu screen
            ExitScreen();

            // Before the level select opens, player one is bound to the A button and the game is
            // marked as one player.
            ObdaRix.GameCore.InputManager.SetPlayer(PlayerIndex.One, Buttons.A);
            MyGameCore.GameManager.PlayMode = PlayMode.OnePlayer;

            // ExitScreen was already called, so the menu removes itself while the level select is
            // added; player two is then reset, as in Initialize.
            ObdaRix.GameCore.ScreenManager.AddScreen(new LevelSelectScreen());

            // reset player 2
            ObdaRix.GameCore.InputManager.ResetPlayer(PlayerIndex.Two);
        }

        private void TutorialEntrySelected(object sender, EventArgs e)
        {
            ObdaRix.GameCore.ScreenManager.AddScreen(new TutorialScreen());
        }

        private void HighScoresEntrySelected(object sender, EventArgs e)
        {
            ObdaRix.GameCore.ScreenManager.AddScreen(new HighScoresScreen());
        }

        private void OptionsEntrySelected(object sender, EventArgs e)
        {
            ObdaRix.GameCore.ScreenManager.AddScreen(new OptionsScreen());
        }

        private void CreditsEntrySelected(object sender,  EventArgs e)
        {
            // Credits also binds player one to the A button before opening, unlike the tutorial,
            // high scores and options entries.
            ObdaRix.GameCore.InputManager.SetPlayer(PlayerIndex.One, Buttons.A);
            ObdaRix.GameCore.ScreenManager.AddScreen(new CreditsScreen());
        }
        #endregion

        #region UpdateAndDraw       
        /// <summary>
        /// This empty override stops cancel from doing anything on the main menu.
        /// </summary>
        protected override void OnCancel()
        {
        }

        /// <summary>
        /// Event handler for when the Quit game menu entry is selected.
        /// </summary>
        private void OnQuit(object sender, EventArgs e)
        {
            const string message = "Are you sure you want to quit?";

            // The menu stays open beneath the confirmation, and only the yes answer exits the
            // game.
            YesNoScreen quitMessageBox = new YesNoScreen(message);

            quitMessageBox.OnYes += new EventHandler<EventArgs>(OnQuitYes);
            quitMessageBox.OnNo += new EventHandler<EventArgs>(OnQuitNo);
            ObdaRix.GameCore.ScreenManager.AddScreen(quitMessageBox);
        }

        private void OnQuitYes(object sender, EventArgs e)
        {
            ObdaRix.GameCore.SoundManager.PlayCue(ACCEPT_CUE);
            ObdaRix.GameCore.Game.Exit();
        }

        private void OnQuitNo(object sender, EventArgs e)
        {
            // The no answer only plays the cue, so nothing else changes and the menu stays up.
            ObdaRix.GameCore.SoundManager.PlayCue(ACCEPT_CUE);
        }

        /// <summary>
        /// On activation the menu music starts again through the same call that LoadContent makes.
        /// </summary>
        public override void OnActivate()
        {
            StartMusic();
        }
       

        public override void Draw(GameTime gameTime)
        {
            Viewport view = ObdaRix.GameCore.Viewport;
            SpriteBatch spriteBatch = ObdaRix.GameCore.ScreenManager.SpriteBatch;

            // draw background
            spriteBatch.Draw(myBackgroundTexture, Vector2.Zero, Color.White);

            // The title layout matches the high scores screen: centred across, one tenth of the
            // free height down.
            Vector2 titlePos = new Vector2((view.Width - texTitle.Width) * 0.5f, (view.Height - texTitle.Height) * 0.1f);

            // shake title
            if (ObdaRix.GameCore.Random.NextDouble() < gameTime.GetElapsedSeconds() / 0.5f)
            {
                // For one frame, the title is offset by a random amount within [-4, 4) pixels on
                // each axis.
                titlePos.X += (float)ObdaRix.GameCore.Random.NextDouble() * 8 - 4;
                titlePos.Y += (float)ObdaRix.GameCore.Random.NextDouble() * 8 - 4;
            }

            // draw title
            spriteBatch.Draw(texTitle, titlePos.ToIntVector(), Color.White);

            // draw menu
            base.Draw(gameTime);
        }

        #endregion
    }
}
