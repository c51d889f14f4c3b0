/*
 * Builds the single-player HUD on top of BaseHUD and provides the text-drawing helpers that its
 * objects use. The constructor loads three fonts and a background texture at once, so the helpers
 * work as soon as the HUD exists. LoadObjects and DoSplashTexture only queue objects; these go
 * live and load their own content on the next Update. Each helper measures the text, may draw the
 * stretched background texture with a 10-pixel margin, and then draws the string into the shared
 * SpriteBatch, which must already be between Begin and End.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;

namespace Avatarmageddon
{
    // the HUD draws the GUI of the player's current vital stats

    public class HUD:BaseHUD
    {

        private GameplayScreen owner;

        // fonts used with this HUD

        private SpriteFont fontHUDLarge, fontHUDMedium, fontHUDSmall;

        // backgrounds and art assets

        private Texture2D textBackground;
        
        // accessors

        public GameplayScreen Owner
        {
            get { return owner; }
        }

        public SpriteFont FontLarge
        {
            get { return fontHUDLarge; }
        }

        public SpriteFont FontMedium
        {
            get { return fontHUDMedium; }
        }

        public SpriteFont FontSmall
        {
            get { return fontHUDSmall; }
        }

        /// <summary>
        /// Content is loaded here rather than on demand, so the fonts and the background exist
        /// before any child object calls the drawing helpers.
        /// </summary>
        public HUD(GameplayScreen _owner)
        {
            owner = _owner;
            LoadContent();
        }

        void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;

            fontHUDLarge = GameCore.FontManager.GetSpriteFont("fonts/HUDLarge");
            fontHUDMedium = GameCore.FontManager.GetSpriteFont("fonts/HUDMedium");
            fontHUDSmall = GameCore.FontManager.GetSpriteFont("fonts/HUDSmall");

            textBackground = content.Load<Texture2D>("images/hud/textbackground");
        }

        public override void Reset()
        {
            base.Reset();
        }

        public void LoadObjects()
        {
            // Only one-player mode gets the standard HUD objects. Any other mode leaves the HUD empty
            // until something else is added.
            if (MyGameCore.GameManager.PlayMode == PlayMode.OnePlayer)
            {
                AddHUDObject(new HUDCrosshair(this, 0.8f, "crosshair"));
                AddHUDObject(new HUDBaseHealth(this, 0.8f, "basehealth"));
                AddHUDObject(new HUDPlayerStats(this, 0.8f, "playerstats"));
                AddHUDObject(new HUDLowHealth(this, 0.7f, "lowhealth"));
                AddHUDObject(new HUDLevelOverReadabilities(this, 0.9f, "levelOver"));
            }
        }

        /// <summary>
        /// The texture path is passed both as the asset and as the object's name, so GetHUDObjects
        /// with that path finds every splash of that texture still alive.
        /// </summary>
        public void DoSplashTexture(float growTime, string texture)
        {
            AddHUDObject(new HUDSplashTexture(this, 0.9f, texture, growTime, texture));
        }

        /// <summary>
        /// Background box: 10 pixels of margin on each side, with the height taken as 90% of the
        /// measured text height plus 20. For text measuring 100 by 30 at (50, 40), the box sits at
        /// (40, 30) and is 120 wide and 47 high.
        /// </summary>
        public void DrawText(SpriteFont font, StringBuilder text, Vector2 position, Color color, bool drawBackground)
        {
            SpriteBatch sp = GameCore.ScreenManager.SpriteBatch;
            Vector2 textSize = font.MeasureString(text);

            if (drawBackground)
            {
                Rectangle background = new Rectangle((int)(position.X - 10), (int)(position.Y - 10), (int)(textSize.X + 20), (int)(textSize.Y * 0.9f + 20));
                sp.Draw(textBackground, background, Color.White);
            }

            sp.DrawString(font, text, position.ToIntVector(), color);
        }

        /// <summary>
        /// Uses the same box as DrawText, shifted left by the text width. Text 100 wide ending at x
        /// = 300 is drawn from x = 200, with its box running from x = 190 to 310.
        /// </summary>
        public void DrawTextRight(SpriteFont font, StringBuilder text, Vector2 position, Color color, bool drawBackground)
        {
            SpriteBatch sp = GameCore.ScreenManager.SpriteBatch;

            Vector2 textSize = font.MeasureString(text);

            if (drawBackground)
            {
                Rectangle background = new Rectangle((int)(position.X - textSize.X - 10), (int)(position.Y - 10), (int)(textSize.X + 20), (int)(textSize.Y * 0.9f + 20));
                sp.Draw(textBackground, background, Color.White);
            }

            // Position marks the right edge of the text.
            position.X -= textSize.X;
            sp.DrawString(font, text, position.ToIntVector(), color);
        }

        /// <summary>
        /// centerPosition gives the horizontal centre and the top of the text. Text 100 wide
        /// centred at x = 400 starts at x = 350, and its 120-wide box starts at x = 340.
        /// </summary>
        public void DrawTextCentered(SpriteFont font, StringBuilder text, Vector2 centerPosition, Color color, bool drawBackground)
        {
            SpriteBatch sp = GameCore.ScreenManager.SpriteBatch;

            Vector2 textSize = font.MeasureString(text);
            Vector2 position = new Vector2(centerPosition.X - textSize.X * 0.5f, centerPosition.Y);

            if (drawBackground)
            {
                Rectangle background = new Rectangle(
                    (int)(centerPosition.X - (textSize.X+20.0f) * 0.5f), (int)(position.Y - 10), (int)(textSize.X + 20), (int)(textSize.Y * 0.9f + 20));
                sp.Draw(textBackground, background, Color.White);
            }

            sp.DrawString(font, text, position.ToIntVector(), color);
        }

        /// <summary>
        /// Lays two strings across a fixed width centred on centerPosition: leftText starts at the
        /// left edge and rightText ends at the right edge. With centre x = 400, textWidth 200 and
        /// rightText 40 wide, leftText is drawn at x = 300 and rightText at 300 + 200 - 40 = 460.
        /// The box height comes from leftText alone, and strings wider than textWidth are not
        /// clipped.
        /// </summary>
        public void DrawTextJustified(SpriteFont font, StringBuilder leftText, StringBuilder rightText, Vector2 centerPosition, int textWidth, Color color, bool drawBackground)
        {
            SpriteBatch sp = GameCore.ScreenManager.SpriteBatch;

            Vector2 leftTextSize = font.MeasureString(leftText);
            Vector2 rightTextSize = font.MeasureString(rightText);

            Vector2 position = new Vector2(centerPosition.X - textWidth * 0.5f, centerPosition.Y);

            if (drawBackground)
            {
                Rectangle background = new Rectangle(
                    (int)(centerPosition.X - ((textWidth + 20) * 0.5f)), (int)(position.Y - 10), textWidth + 20, (int)(leftTextSize.Y * 0.9f + 20));
                sp.Draw(textBackground, background, Color.White);
            }

            sp.DrawString(font, leftText, position.ToIntVector(), color);
            position.X += textWidth - rightTextSize.X;
            sp.DrawString(font, rightText, position.ToIntVector(), color);
        }
    }
}
