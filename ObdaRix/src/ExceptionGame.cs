using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace ObdaRix
{
    /// <summary>
    /// Handy game class to spool up and show an error message
    /// if the main game fails to load entirely.
    /// </summary>
    public class ExceptionGame : Game
    {
        const string errorTitle = "Unexpected Error";
        const string errorMessage = "The game had an unexpected error and had to shut down. We're sorry for the inconvenience.";

        /// <summary>
        /// The order is significant: Update treats button index 1 as the request to view details.
        /// Any other result, including a dismissed box, exits.
        /// </summary>
        static readonly string[] errorButtons = new string[] { "Exit to Dashboard", "View Error Details" };

        #region Private Vars

        readonly Exception exception;
        IAsyncResult guideResult;
        bool shownMessage;
        bool displayException;

        // The font we load has a small size.
        SpriteBatch batch;
        SpriteFont font;

        #endregion

        #region Constructor

        /// <summary>
        /// Treat's the exception gracefully.
        /// </summary>
        /// <param name="e"></param>
        public ExceptionGame(Exception e)
        {
            // Set reso.
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
            // Preferred back buffer of 1280x720.
            graphics.PreferredBackBufferWidth = GraphicsInfo.DEFAULT_SCREEN_WIDTH;
            graphics.PreferredBackBufferHeight = GraphicsInfo.DEFAULT_SCREEN_HEIGHT;

            // Save exception.
            exception = e;

            // Load content form here.
            Content.RootDirectory = "Content";
        }

        #endregion


        #region Methods

        protected override void Initialize()
        {
            // Add component if null.
            if (GameCore.GamerServices == null)
                this.Components.Add(new GamerServicesComponent(this));

            base.Initialize();

            // Add component.
            if (GameCore.GamerServices != null)
                this.Components.Add(GameCore.GamerServices);
        }

        protected override void LoadContent()
        {
            batch = new SpriteBatch(GraphicsDevice);
            // Requires the asset fonts/debugsmallfont under the Content root.
            font = Content.Load<SpriteFont>("fonts/debugsmallfont");
        }

        protected override void Update(GameTime gameTime)
        {
            if (displayException)
            {
                // A on the first gamepad hides the details and clears shownMessage, so the message
                // box opens again on the next update.
                if (GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.A)) { displayException = false; shownMessage = false; }
            }

            // ShowErrorMessage sets shownMessage once the box is open, so while the Guide is
            // visible it is tried again on the next update.
            if (!shownMessage)
            {
                ShowErrorMessage();
            }
            else if (guideResult != null && guideResult.IsCompleted)
            {
                // The result is the pressed button's index, or null when the box was dismissed.
                // Clearing guideResult keeps the same result from being ended twice.
                int? button = Guide.EndShowMessageBox(guideResult);
                guideResult = null;

                if (button.HasValue && button.Value == 1)
                    displayException = true;
                else
                    Exit();
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Show the message.
        /// </summary>
        void ShowErrorMessage()
        {
            try
            {
                if (!Guide.IsVisible)
                {
                    // The box is not opened while the Guide is visible. Any exception from this
                    // call is swallowed so it does not escape Update.
                    guideResult = Guide.BeginShowMessageBox(PlayerIndex.One, errorTitle, errorMessage, errorButtons, 0, MessageBoxIcon.Error, null, null);
                    shownMessage = true;
                }
            }
            catch { }
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            if (displayException)
            {
                // Draw from the top left corner in the title safe region.
                Vector2 Loc = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y);

                batch.Begin();
                // ToString includes the exception type, message and stack trace.
                batch.DrawString(font, exception.ToString(), Loc, Color.White);
                batch.End();
            }

            base.Draw(gameTime);
        }

        #endregion

    }
}
