/*
 * Presents the options menu and applies the player's choices. Initialize snapshots the current
 * preferences from GameStats and builds the entries from them: a fullscreen toggle (off Xbox 360
 * only), sliders for sound, music and look sensitivity, an invert-Y toggle, and Apply and Cancel.
 * The volume sliders change the sound manager as soon as they move. Every other choice waits for
 * Apply, which pushes fullscreen and the look settings to the game and its local players, then
 * saves all preferences. Cancel, by entry or button, restores the two snapshotted volumes and
 * exits.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Avatarmageddon_Data;
using ObdaRix;
using ObdaRix.Graphics;
using ObdaRix.Helper;
using ObdaRix.Screen;
using ObdaRix.Sound;
#endregion

namespace Avatarmageddon
{
    public class OptionsScreen : MenuScreen
    {
        #region Fields

        private const string ACCEPT_CUE = "Menu_Accept";

        private Texture2D texTitle;
        private Texture2D myBackgroundTexture;

        private Texture2D texHeading;

        private ToggleMenuEntry fullscreenEntry;
        private SliderMenuEntry soundEntry;
        private SliderMenuEntry musicEntry;
        private ToggleMenuEntry invertYEntry;
        private SliderMenuEntry lookXEntry;
        private SliderMenuEntry lookYEntry;
        private MenuEntry applyEntry;
        private MenuEntry cancelEntry;

        /// <summary>
        /// Read when the screen initializes. The volumes are kept so OnCancel can restore them, and
        /// all of them seed the entries' starting settings.
        /// </summary>
        private bool initialFullscreenSetting;
        private float initialSoundSetting;
        private float initialMusicSetting;
        private float initialLookXSetting;
        private float initialLookYSetting;
        private bool initialInvertYSetting;

        #endregion

        #region Initialization

        public OptionsScreen()
            : base()
        {
            // Inherited MenuScreen fields, set in the constructor so they hold before Initialize
            // adds any entries.
            entrySpacing = 0.85f;
            verticalCentering = 0.6f;
            horizontalCentering = 0.25f;
        }

        public override void Initialize()
        {
            GameStats gameStats = MyGameCore.GameManager.GameStats;

            // get initial settings
            initialSoundSetting = gameStats.PreferenceSoundVolume;
            initialMusicSetting = gameStats.PreferenceMusicVolume;
            initialLookXSetting = gameStats.PreferenceLookXSensitivity;
            initialLookYSetting = gameStats.PreferenceLookYSensitivity;
            initialInvertYSetting = gameStats.PreferenceInvertYAxis;

            // fullscreenEntry stays null on Xbox 360, so reads of it sit behind the same platform
            // check, as in ApplyEntrySelected.
            if (!Utils.IsXBox360())
            {
                // create the toggle entry for fullscreen
                initialFullscreenSetting = GameCore.FullScreen;
                fullscreenEntry = new ToggleMenuEntry("images/menus/optionsmenu/fullscreenEntry", "images/menus/optionsmenu/yesEntry", "images/menus/optionsmenu/noEntry", ACCEPT_CUE, initialFullscreenSetting);
                // add the fullscreen entry
                MenuEntries.Add(fullscreenEntry);
            }

            // sound volume entry
            soundEntry = new SliderMenuEntry("images/menus/optionsmenu/soundEntry", "images/menus/optionsmenu/dot", ACCEPT_CUE, initialSoundSetting);
            // This handler sets the sound volume straight from the slider, so the change is heard
            // before Apply.
            soundEntry.LeftRightInput += SoundVolumeChanged;
            MenuEntries.Add(soundEntry);

            // music volume entry
            musicEntry = new SliderMenuEntry("images/menus/optionsmenu/musicEntry", "images/menus/optionsmenu/dot", ACCEPT_CUE, initialMusicSetting);
            musicEntry.LeftRightInput += MusicVolumeChanged;
            MenuEntries.Add(musicEntry);

            // create the toggle entry for inverted Y
            invertYEntry = new ToggleMenuEntry("images/menus/optionsmenu/invertYEntry", "images/menus/optionsmenu/yesEntry", "images/menus/optionsmenu/noEntry", ACCEPT_CUE, initialInvertYSetting);
            // add the inverted Y entry
            MenuEntries.Add(invertYEntry);

            // sensitivity menu entries
            lookXEntry = new SliderMenuEntry("images/menus/optionsmenu/lookXEntry", "images/menus/optionsmenu/dot", ACCEPT_CUE, initialLookXSetting);
            // The sensitivity sliders and the invert toggle have no handlers. Their values are
            // read only in ApplyEntrySelected.
            MenuEntries.Add(lookXEntry);
            lookYEntry = new SliderMenuEntry("images/menus/optionsmenu/lookYEntry", "images/menus/optionsmenu/dot", ACCEPT_CUE, initialLookYSetting);
            MenuEntries.Add(lookYEntry);

            // apply and cancel menu entries
            applyEntry = new MenuEntry("images/menus/optionsmenu/applyEntry", ACCEPT_CUE);
            // Apply and Cancel are plain entries whose Selected events run the handlers below.
            applyEntry.Selected += ApplyEntrySelected;
            MenuEntries.Add(applyEntry);
            cancelEntry = new MenuEntry("images/menus/optionsmenu/cancelEntry", ACCEPT_CUE);
            cancelEntry.Selected += CancelEntrySelected;
            MenuEntries.Add(cancelEntry);
        }

        #endregion

        #region Content Loading

        public override void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;

            // load the background, title and heading
            myBackgroundTexture = content.Load<Texture2D>("images/menus/menuBackground");
            texTitle = content.Load<Texture2D>("images/menus/gameTitle");
            texHeading = content.Load<Texture2D>("images/menus/optionsmenu/options");

            // add the button prompts
            GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower2, new ActionPrompt(this, "", Buttons.LeftStick, "Move     ", Buttons.A, "Select"));

            // let the base load content
            base.LoadContent();
        }

        #endregion

        #region Event Handling

        private void SoundVolumeChanged(object sender, EventArgs e)
        {
            GameCore.SoundManager.SoundVolume = soundEntry.Setting;
        }

        private void MusicVolumeChanged(object sender, EventArgs e)
        {
            GameCore.SoundManager.MusicVolume = musicEntry.Setting;
        }

        private void ApplyEntrySelected(object sender, EventArgs e)
        {
            // fullscreen is not offered on the XBox
            if (!Utils.IsXBox360())
            {
				GameCore.FullScreen = fullscreenEntry.Setting;
            }

            // Every local player gets the same invert setting and sensitivity, with the X and Y
            // sliders combined into one Vector2.
            int numPlayers = GameCore.WorldManager.LocalPlayerCount;
            for (int i = 0; i < numPlayers; ++i)
            {
                // Cast with as, so each local player is expected to be a LocalPlayer.
                LocalPlayer player = GameCore.WorldManager.GetLocalPlayer(i) as LocalPlayer;
                player.InvertYAxis = invertYEntry.Setting;
                player.LookSensitivity = new Vector2(lookXEntry.Setting, lookYEntry.Setting);
            }

	        // store this for next time
            MyGameCore.GameManager.SavePreferences(soundEntry.Setting, musicEntry.Setting, invertYEntry.Setting, lookXEntry.Setting, lookYEntry.Setting);

            // Exits without restoring the snapshots, so the volumes set live by the sliders stay
            // in effect.
            ExitScreen();
        }

        private void CancelEntrySelected(object sender, EventArgs e)
        {
            // Routes the Cancel entry through OnCancel, so both ways out revert the volumes the
            // same way.
            OnCancel();
        }

        /// <summary>
        /// Backing out with the cancel button comes here directly. Only the volumes need
        /// reverting, since they are the only settings applied before Apply.
        /// </summary>
        protected override void OnCancel()
        {
            // revert any changes we may have made to the volumes
            GameCore.SoundManager.SoundVolume = initialSoundSetting;
            GameCore.SoundManager.MusicVolume = initialMusicSetting;

            ExitScreen();
        }

        #endregion

        #region Draw Methods

        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = GameCore.Viewport;
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;
            spriteBatch.Draw(myBackgroundTexture, Vector2.Zero, Color.White);

            // Same title placement and jitter as the credits screen: a jolt of up to 4 pixels,
            // with a per-frame chance of the elapsed seconds over 0.5.
            Vector2 pos = new Vector2((viewport.Width - texTitle.Width) * .5f, (viewport.Height - texTitle.Height) * .1f);
            if (GameCore.Random.NextDouble() < gameTime.GetElapsedSeconds() / .5)
            {
                pos.X += (float)(GameCore.Random.NextDouble() * 8 - 4);
                pos.Y += (float)(GameCore.Random.NextDouble() * 8 - 4);
            }

            spriteBatch.Draw(texTitle, pos.ToIntVector(), Color.White);

            // The heading is centered horizontally a quarter of the way down the screen and tinted
            // with the manager's ColorBlue.
            Vector2 headerPos = new Vector2((viewport.Width - texHeading.Width) * .5f, viewport.Height * .25f);

            spriteBatch.Draw(texHeading, headerPos.ToIntVector(), MyGameCore.GameManager.ColorBlue);

            // base.Draw is called after the background, title and heading are queued.
            base.Draw(gameTime);
        }

        #endregion
    }
}
