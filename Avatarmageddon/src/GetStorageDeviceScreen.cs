/*
 * Asks the player for a storage device through the guide, then loads saved stats and preferences
 * and moves on to the logo screen. Initialize starts the asynchronous selector when the guide is
 * free. Update retries it each frame until it starts, polls it until it is done, and then either
 * stores the chosen device or opens a yes/no question. Yes loads data without a device and
 * continues, while No replaces this screen with a fresh one that asks again. If opening the
 * selector throws, the screen gives up on it and loads data straight away.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using ObdaRix;
using ObdaRix.Screen;
using ObdaRix.Sound;
using ObdaRix.Helper;
#endregion

namespace Avatarmageddon
{
    internal class GetStorageDeviceScreen : GameScreen
    {
        private const string ACCEPT_CUE = "Menu_Accept";

        private IAsyncResult storageDeviceResult;
        private Texture2D texBackground;

        private bool abortDeviceSelect;
        /// <summary>
        /// Set once the yes/no question is open. From then on Update does nothing and leaves the
        /// outcome to the two handlers.
        /// </summary>
        private bool waitingForContinueResult;

        public GetStorageDeviceScreen()
            : base()
        {
        }

        public override void Initialize()
        {
            try
            {
                // The device selector is not opened while the guide is visible;
                // storageDeviceResult then stays null and Update tries again.
                if (!Utils.IsGuideVisible())
                {
                    // The call returns at once; Update polls the result through IsCompleted.
                    storageDeviceResult = Guide.BeginShowStorageDeviceSelector(null, null);
                }
            }
            catch
            {
                // something else is using the guide, so just bail out
                abortDeviceSelect = true;
            }
        }

        public override void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;

            texBackground = content.Load<Texture2D>("images/menus/menuBackground");

            // let the base load content
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, ScreenState bestAvailableState)
        {
            base.Update(gameTime, bestAvailableState);
            
            if (waitingForContinueResult)
            {
                return;
            }

            if (storageDeviceResult == null && !abortDeviceSelect)
            {
                Initialize();
            }

            // Entered either when the selector could not be opened or when its result is ready.
            // EndShowStorageDeviceSelector is called only in the second case, since only then is
            // there a result to end.
            if (abortDeviceSelect || (storageDeviceResult != null && storageDeviceResult.IsCompleted))
            {
                if (!abortDeviceSelect)
                {
                    StorageDevice device = Guide.EndShowStorageDeviceSelector(storageDeviceResult);
                    // A null or disconnected device leaves GameStats.StorageDevice unset and asks
                    // whether to go on without saving.
                    if (device != null && device.IsConnected)
                    {
                        MyGameCore.GameManager.GameStats.StorageDevice = device;
                    }
                    else
                    {
                        // ask if they want to continue without a device
                        YesNoScreen continueScreen = new YesNoScreen("Progress will not be saved without a valid storage device. Continue?");

                        // attach our event handlers
                        continueScreen.OnYes += OnContinueYes;
                        continueScreen.OnNo += OnContinueNo;

                        // activate the question screen
                        GameCore.ScreenManager.AddScreen(continueScreen);
                        // Returning here keeps LoadData and the screen change from running until
                        // the player answers.
                        waitingForContinueResult = true;
                        return;
                    }
                }

                // Data is loaded before this screen exits and the logo screen is added.
                LoadData();

                ExitScreen();
                GameCore.ScreenManager.AddScreen(new LogoScreen());
            }
        }

        private void OnContinueYes(object sender, EventArgs e)
        {
            GameCore.SoundManager.PlayCue(ACCEPT_CUE);

            LoadData();

            ExitScreen();
            GameCore.ScreenManager.AddScreen(new LogoScreen());
        }

        private void OnContinueNo(object sender, EventArgs e)
        {
            GameCore.SoundManager.PlayCue(ACCEPT_CUE);

            ExitScreen();
            // Instead of reopening the selector on this instance, a new screen is added, which
            // starts over from Initialize.
            GameCore.ScreenManager.AddScreen(new GetStorageDeviceScreen());
        }

        /// <summary>
        /// Stats are loaded before preferences are applied, because LoadPreferences reads the
        /// volume values from GameStats.
        /// </summary>
        private void LoadData()
        {
            MyGameCore.GameManager.GameStats.LoadData();
            MyGameCore.GameManager.LoadPreferences();
        }

        public override void Draw(GameTime gameTime)
        {
            GameCore.ScreenManager.SpriteBatch.Draw(texBackground, Vector2.Zero, Color.White);
        }
    }
}
