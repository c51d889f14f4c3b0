/*
 * Shows the pause menu over gameplay, with a full-screen background, the game title, a tinted
 * heading and entries to resume, open options or quit. Initialize creates the entries and wires
 * their Selected events. LoadContent loads the textures and registers the button prompt before the
 * base load runs. HandleInput adds Start as another way to close the screen. Quitting goes through
 * a yes/no confirmation. Its Yes handler exits this screen, adds the main menu and then calls
 * DestroyAllScreens.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using ObdaRix;
using ObdaRix.Graphics;
using ObdaRix.Helper;
using ObdaRix.Input;
using ObdaRix.Screen;
using ObdaRix.View;

namespace Avatarmageddon
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    public class PauseScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// Cue names for the sound manager. The resume and options entries and the Start key use
        /// the accept cue, and the quit entry is given its own cue.
        /// </summary>
        const string ACCEPT_CUE = "Menu_Accept";
        const string QUIT_CUE = "Menu_Quit";

        // background for pause screen
        private Texture2D myBackgroundTexture;

        private Texture2D texTitle;
        private Texture2D texHeading;

        MenuEntry resumeEntry;
        MenuEntry optionsEntry;
        MenuEntry quitEntry;
        
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseScreen()
            : base( ScreenAlphaType.Opaque )
        {
            // Layout values kept by the MenuScreen base, set in the constructor before Initialize
            // adds any entries.
            verticalCentering = 0.55f;
            horizontalCentering = 0.35f;
            entrySpacing = 1.1f;
        }

        /// <summary>
        /// Plays the accept cue as the pause menu opens, then builds the three entries in the order
        /// resume, options, quit.
        /// </summary>
        public override void Initialize()
        {
            // play the accept cue
            GameCore.SoundManager.PlayCue( ACCEPT_CUE );

            // Create the menu entries
            resumeEntry = new MenuEntry( "images/menus/pausemenu/resumeEntry", ACCEPT_CUE );
            // Each entry's Selected event is wired to its handler before the entry is added to the
            // list.
            resumeEntry.Selected += new EventHandler<EventArgs>( OnResume );
            MenuEntries.Add( resumeEntry );

            optionsEntry = new MenuEntry( "images/menus/pausemenu/optionsEntry", ACCEPT_CUE );
            optionsEntry.Selected += new EventHandler<EventArgs>( OnOptions );
            MenuEntries.Add( optionsEntry );

            quitEntry = new MenuEntry( "images/menus/pausemenu/quitToMainEntry", QUIT_CUE );
            quitEntry.Selected += new EventHandler<EventArgs>( OnQuit );
            MenuEntries.Add( quitEntry );
        }

        #endregion

        public override void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;

            myBackgroundTexture = content.Load<Texture2D>( "images/menus/menuBackground" );
            texTitle = content.Load<Texture2D>( "images/menus/gameTitle" );
            texHeading = content.Load<Texture2D>( "images/menus/pausemenu/paused" );

            //prompts
            GameCore.ActionPromptManager.AddPrompt( PromptPosition.Upper, new ActionPrompt( this, "", Buttons.LeftStick, "Move     ", Buttons.A, "Select" ) );

            // The prompt is registered with this screen as its owner, and then the base class
            // loads its own content.
            base.LoadContent();
        }


        #region Handle Input

        public override void HandleInput()
        {
            // Base input runs first, so menu navigation and selection are handled before the Start
            // check.
            base.HandleInput();

            // back
            InputManager input = GameCore.InputManager;
            if ( input.IsButtonPress( Buttons.Start ) )
            {
                GameCore.SoundManager.PlayCue( ACCEPT_CUE );

                // Pressing Start closes the pause menu just as Resume does, and it also plays the
                // accept cue itself.
                ExitScreen();
            }
        }


        /// <summary>
        /// Event handler for when the Resume menu entry is selected.
        /// </summary>
        void OnResume( object sender, EventArgs e )
        {
            ExitScreen();
        }


        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OnOptions( object sender, EventArgs e )
        {
            // The options screen is added on top without exiting the pause menu.
            GameCore.ScreenManager.AddScreen( new OptionsScreen() );
        }


        /// <summary>
        /// Event handler for when the Quit Gameplay menu entry is selected.
        /// </summary>
        void OnQuit( object sender, EventArgs e )
        {
            string message = "All progress on the current level will be lost. Proceed?";

            // The confirmation screen raises OnYes or OnNo. Only the Yes path leaves the pause
            // menu and the level.
            YesNoScreen yesnoScreen = new YesNoScreen( message );
            yesnoScreen.OnYes += new EventHandler<EventArgs>( OnQuitYes );
            yesnoScreen.OnNo += new EventHandler<EventArgs>( OnQuitNo );

            GameCore.ScreenManager.AddScreen( yesnoScreen );
        }

        void OnQuitYes( object sender, EventArgs e )
        {
            // play cue
            GameCore.SoundManager.PlayCue( ACCEPT_CUE );

            // Exit this screen
            ExitScreen();

            // Show the main menu
            GameCore.ScreenManager.AddScreen( new MainMenuScreen() );

            // Runs after the main menu screen has been added and this screen has been told to
            // exit.
            GameCore.ScreenManager.DestroyAllScreens();
        }

        /// <summary>
        /// Choosing No only plays a cue, and the pause menu stays open.
        /// </summary>
        void OnQuitNo( object sender, EventArgs e )
        {
            // play cue
            GameCore.SoundManager.PlayCue( ACCEPT_CUE );
        }

        #endregion


        #region Draw

        public override void Draw( GameTime gameTime )
        {
            // get helpers we need
            Viewport viewport = GameCore.Viewport;
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;

            // draw background
            spriteBatch.Draw( myBackgroundTexture,
                new Rectangle( 0, 0, viewport.Width, viewport.Height ), Color.White );

            // draw logo
            Vector2 titlePosition = new Vector2( ( viewport.Width - texTitle.Width ) * 0.5f,
                    ( viewport.Height - texTitle.Height ) * 0.10f );
            // The title is centered horizontally and placed at 10% of the vertical free space. A
            // 600x200 title in a 1280x720 viewport lands at (340, 52).
            spriteBatch.Draw( texTitle, titlePosition.ToIntVector(), Color.White );

            // draw heading
            Vector2 headingPosition = new Vector2( ( viewport.Width - texHeading.Width ) * 0.5f,
                viewport.Height * 0.25f );
            // The heading is centered horizontally at a quarter of the viewport height and tinted
            // with the game manager's blue.
            spriteBatch.Draw( texHeading, headingPosition.ToIntVector(), MyGameCore.GameManager.ColorBlue );

            // The base draws last, so the menu entries appear over the background, title and
            // heading.
            base.Draw( gameTime );
        }

        #endregion
    }
}
