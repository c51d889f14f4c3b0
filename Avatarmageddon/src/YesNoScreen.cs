/*
 * A transparent modal prompt that shows a message at the top over a 90%-opaque black fill and,
 * once MIN_VIEW_TIME has passed, a blinking A/B hint below. Select or cancel plays the same accept
 * cue, exits the screen and raises OnYes or OnNo. Update accumulates the elapsed time that both
 * HandleInput and the delayed prompt depend on, so presses within the first 0.3 seconds are
 * dropped.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Input;
using ObdaRix.Graphics;
using ObdaRix.Screen;
using ObdaRix.Helper;

namespace Avatarmageddon {
    /// <summary>
    /// Simple screen for a generic "Are you sure?" yes/no prompt
    /// </summary>
    public class YesNoScreen : GameScreen {
        /// <summary>
        /// Seconds before input is accepted and the lower prompt appears.
        /// </summary>
        private const float MIN_VIEW_TIME = 0.3f;
        private const string ACCEPT_CUE = "Menu_Accept";

        private string message;
        private Texture2D backgroundTexture;
        private float timeElapsed = 0f;
        private bool optionPromptAdded = false;

        public event EventHandler<EventArgs> OnYes;
        public event EventHandler<EventArgs> OnNo;

        public YesNoScreen(string _message) : base(ScreenAlphaType.Transparent){
            message = _message;
        }

        public override void LoadContent() {
            GameCore.ActionPromptManager.AddPrompt(PromptPosition.Upper, new ActionPrompt(this, message));
            backgroundTexture = GameCore.Game.Content.Load<Texture2D>("images/black");
            base.LoadContent();
        }

        public override void HandleInput() {
            InputManager input = GameCore.InputManager;
            if (timeElapsed < MIN_VIEW_TIME) {
                return;
            }

            if(input.MenuSelect){
                GameCore.SoundManager.PlayCue(ACCEPT_CUE);
                // The screen exits before either event is raised, and a handler with no
                // subscribers is skipped.
                ExitScreen();
                if (OnYes != null) {
                    OnYes(this, EventArgs.Empty);
                }
            }
            else if (input.MenuCancel) {
                GameCore.SoundManager.PlayCue(ACCEPT_CUE);
                ExitScreen();
                if (OnNo != null) {
                    OnNo(this, EventArgs.Empty);
                }
            }
        }

        public override void Update(GameTime gameTime, ScreenState bestAvailableState) {
            base.Update(gameTime, bestAvailableState);

            timeElapsed += gameTime.GetElapsedSeconds();
            // Added once. The strict > here versus < in HandleInput means input is accepted at
            // exactly 0.3 seconds, one frame before the hint shows.
            if (timeElapsed > MIN_VIEW_TIME && !optionPromptAdded) {
                optionPromptAdded = true;
                GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower, new ActionPromptBlinking(this, "", Microsoft.Xna.Framework.Input.Buttons.A, "Continue     ", Microsoft.Xna.Framework.Input.Buttons.B, "Cancel", 1f, Color.LightGray));
            }
        }

        public override void Draw(GameTime gameTime) {
            Viewport viewRect = GameCore.Viewport;
            SpriteBatch sprite = GameCore.ScreenManager.SpriteBatch;

            // A white tint at 0.9 alpha over the black texture darkens the screens behind it while
            // leaving them faintly visible.
            Color black = new Color(Color.White, 0.9f);
            sprite.Draw(backgroundTexture, new Rectangle(0, 0, viewRect.Width, viewRect.Height), black);
        }
    }
}
