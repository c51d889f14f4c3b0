/*
 * Scrolls a list of credits up the screen over a background and a jittering title, then closes
 * itself. LoadContent reads a list of CreditsDefinition from content, and CreateCreditsStringList
 * flattens it into CreditEntry records. Each record has its text already measured, and their
 * heights are summed into maxPosition. Update advances currentPosition by scrollSpeed, which
 * HandleInput sets from the left stick each frame. The screen exits once currentPosition reaches
 * maxPosition, or earlier on cancel. DrawCreditText lays the entries out from that offset and
 * fades each one near the edges of the visible band.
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
using ObdaRix.Input;
using ObdaRix.Screen;
using ObdaRix.Sound;
#endregion

namespace Avatarmageddon
{
    public class CreditsScreen : GameScreen
    {
        #region Structs
        /// <summary>
        /// One credit line. Its size is measured once at load, so drawing and the scroll length use
        /// the same height, and large picks both the font and the color.
        /// </summary>
        private struct CreditEntry
        {
            public string text;
            public Vector2 size;
            public bool large;

            public CreditEntry(string _text, Vector2 _size, bool _large)
            {
                text = _text;
                size = _size;
                large = _large;
            }
        }
        #endregion

        #region Constants

        private const string CREDITS_DATA = "credits";

        private const string ACCEPT_CUE = "Menu_Accept";

        /// <summary>
        /// Scroll speed in pixels per second with the stick centered. HandleInput varies the speed
        /// around this value.
        /// </summary>
        private const float DEFAULT_SCROLL_SPEED = 35.0f;

        /// <summary>
        /// Fractions of the viewport height. Entries come into view 75% of the way down the screen
        /// and fade out at 25%, so the visible band is the middle half.
        /// </summary>
        private const float APPEAR_HEIGHT = .75f;
        private const float DISAPPEAR_HEIGHT = .25f;

        #endregion

        #region Fields

        private Texture2D texTitle;
        private Texture2D texBackground;

        private SpriteFont fontLarge;
        private SpriteFont fontSmall;

        private System.Collections.Generic.List<CreditsDefinition> creditsData;

        // this is the current y coordinate
        private float currentPosition;

        // this is the max y coordinate
        private float maxPosition;

        /// <summary>
        /// Flattened, ordered credit lines built once by CreateCreditsStringList. Drawing walks
        /// them in list order.
        /// </summary>
        private System.Collections.Generic.List<CreditEntry> credits =
            new System.Collections.Generic.List<CreditEntry>();

        // starting default speed
        private float scrollSpeed = DEFAULT_SCROLL_SPEED;

        #endregion

        public CreditsScreen()
            : base()
        {
        }


        public override void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;

            texTitle = content.Load<Texture2D>("images/menus/gameTitle");
            texBackground = content.Load<Texture2D>("images/menus/menuBackground");

            fontLarge = GameCore.FontManager.GetSpriteFont("fonts/CreditsLarge");
            fontSmall = GameCore.FontManager.GetSpriteFont("fonts/CreditsSmall");

            // Credits are loaded after the fonts, since building the entry list measures every
            // line with them.
            LoadCredits();

            StartMusic();

            GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower2, new ActionPromptBlinking(this, "", Buttons.B, "Return to Main Menu", 1f, Color.LightGray));

            base.LoadContent();
        }

        private void LoadCredits()
        {
            ContentManager content = GameCore.Game.Content;

            creditsData = content.Load<System.Collections.Generic.List<CreditsDefinition>>(CREDITS_DATA);

            CreateCreditsStringList();
        }

        /// <summary>
        /// Adds one large entry per category, one small entry per individual, then a large
        /// single-space entry, adding each height to maxPosition. Drawing starts at top minus
        /// currentPosition, so the first line reaches the fade-out line after a scroll of top minus
        /// bottom, which is half the viewport height. maxPosition starts there, so reaching it
        /// means the last line has moved past the fade-out line. For a 720-pixel viewport with 1000
        /// pixels of entries, maxPosition is 360 + 1000 = 1360. With no categories it stays 360,
        /// about 10.3 seconds at 35 px/s.
        /// </summary>
        private void CreateCreditsStringList()
        {
            // see, the credits start at this height, see?
            // will be subtracted later on, don't worry
            maxPosition = GameCore.Viewport.Height * .5f;

            Vector2 size;

            foreach (CreditsDefinition category in creditsData)
            {
                size = fontLarge.MeasureString(category.category);

                credits.Add(new CreditEntry(category.category, size, true));

                maxPosition += size.Y;

                foreach (string indv in category.individuals)
                {
                    size = fontSmall.MeasureString(indv);

                    credits.Add(new CreditEntry(indv, size, false));

                    maxPosition += size.Y;
                }

                // A blank large-font line after each category leaves a gap before the next
                // heading.
                size = fontLarge.MeasureString(" ");

                credits.Add(new CreditEntry(" ", size, true));

                maxPosition += size.Y;
            }
        }

        private void StartMusic()
        {
            GameCore.SoundManager.PlayMusic("Music_Credits", false);
        }

        public override void Update(GameTime gameTime, ScreenState bestAvailableState)
        {
            // After the base update, currentPosition grows by scrollSpeed times the elapsed
            // seconds and is clamped at 0. A negative speed at the start therefore holds the
            // credits still rather than moving them backward. At 35 px/s, a 1/60 s frame moves
            // about 0.58 px.
            base.Update(gameTime, bestAvailableState);

            // move up
            currentPosition = Math.Max(0, currentPosition + (scrollSpeed * gameTime.GetElapsedSeconds()));

            // if we're done, finish
            if (currentPosition >= maxPosition)
            {
                // Reaching maxPosition means every line has scrolled out of the band.
                ExitScreen();
            }
        }

        public override void HandleInput()
        {
            InputManager input = GameCore.InputManager;
            Vector2 analog = input.LeftThumbstick(PlayerIndex.One);
            // With the stick Y in −1 to 1, as XNA thumbsticks report it, the speed ranges from 35
            // − 70 = −35 to 35 + 70 = 105 pixels per second. Pushing up speeds the scroll, and
            // pushing down reverses it until Update's clamp stops it.
            scrollSpeed = (DEFAULT_SCROLL_SPEED) + (analog.Y * DEFAULT_SCROLL_SPEED * 2.0f);

            // exit level screen if back is pressed
            if (input.MenuCancel)
            {
                GameCore.SoundManager.PlayCue(ACCEPT_CUE);
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = GameCore.Viewport;
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;

            spriteBatch.Draw(texBackground, Vector2.Zero, Color.White);

            // The title is centered horizontally and placed 10% of the spare vertical space down.
            Vector2 pos = new Vector2((viewport.Width - texTitle.Width) * .5f, (viewport.Height - texTitle.Height) * .1f);
            // The chance of a jolt in any frame is the elapsed seconds divided by 0.5, which
            // averages about two jolts per second at any frame rate; at 60 fps that is about 3.3%
            // per frame. Each jolt offsets the title by up to 4 pixels each way, for that frame
            // only.
            if (GameCore.Random.NextDouble() < gameTime.GetElapsedSeconds() / .5)
            {
                pos.X += (float)(GameCore.Random.NextDouble() * 8 - 4);
                pos.Y += (float)(GameCore.Random.NextDouble() * 8 - 4);
            }

            spriteBatch.Draw(texTitle, pos.ToIntVector(), Color.White);

            // draw credit text
            DrawCreditText();
        }

        /// <summary>
        /// Walks the entries with a running y that starts at top minus currentPosition. Entries
        /// above the band are skipped but still advance y. The loop stops at the first entry below
        /// top, since every later entry is lower still.
        /// </summary>
        private void DrawCreditText()
        {
			Viewport viewport = GameCore.Viewport;
			SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;

            // the top and bottom of the scrolling range
            float top = viewport.Height * APPEAR_HEIGHT, bottom = viewport.Height * DISAPPEAR_HEIGHT;

            // here start'th the credits
            float y = top - currentPosition;
            CreditEntry entry;

            // draw the info now
            foreach (CreditEntry credit in credits)
            {
                // ease
                entry = credit;

                if (y < bottom)
                {
                    // too high, don't bother drawing
                    y += entry.size.Y;
                    continue;
                }

                if (y > top)
                {
                    // too low, done here
                    break;
                }

                // find the alpha based on position
                float alpha = 1;

                // Entries within one line height of either edge fade linearly. For a 40-pixel line
                // whose y is 10 pixels below the fade-out line, alpha is 10 / 40 = 0.25. The
                // fade-out check is made first, so it wins when both edges are that close.
                if (y - bottom < entry.size.Y)
                {
                    alpha = ((y - bottom) / entry.size.Y);
                }
                else if (top - y < entry.size.Y)
                {
                    alpha = ((top - y) / entry.size.Y);
                }

                // come up with color & stuff
                Color color = new Color(entry.large ? MyGameCore.GameManager.ColorBlue : MyGameCore.GameManager.ColorRed, alpha);
                // Each line is centered horizontally by its measured width.
                Vector2 pos = new Vector2((viewport.Width - entry.size.X) * .5f, y);

                spriteBatch.DrawString(entry.large ? fontLarge : fontSmall, entry.text, pos, color);

                y += entry.size.Y;
            }
        }
    }
}
