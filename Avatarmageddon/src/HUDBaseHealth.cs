/*
 * Draws the player base's health as an icon centered near the top of the viewport, with two bars
 * that run out to the left and right and shrink toward the icon as health drops. Update copies the
 * base's health proportion and picks a red or yellow color from its low-health flag. Draw turns
 * these values into bar rectangles. LoadContent must run before Draw, because it sets both the
 * textures and the offsets that place the bars.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.View;

namespace Avatarmageddon
{
    class HUDBaseHealth : HUDObject
    {
        private Texture2D baseHealth;
        private Texture2D baseHealthText;
        private Texture2D baseHealthBar;

        /// <summary>
        /// Center of the icon texture, used as the origin so the icon and its text are centered on
        /// the HUD position.
        /// </summary>
        Vector2 rotationOrigin;

        // proportion of bar showing health
        float barProportion;
        /// <summary>
        /// Offsets from the icon's center to each bar's top-left corner. The negative half bar
        /// height centers the bars vertically on the icon.
        /// </summary>
        Vector2 barLeftOffset, barRightOffset;

        // bar color
        Color barColor;

        public HUDBaseHealth( HUD hud, float zDepth, string _name )
            : base( hud, zDepth, _name )
        {
            Reset();
        }

        public override void Reset()
        {
            barProportion = 0.0f;
            barLeftOffset = Vector2.Zero;
            barRightOffset = Vector2.Zero;
        }

        public override void LoadContent( ContentManager content )
        {
            //base bars
            baseHealth = content.Load<Texture2D>( "images/hud/baseHealth" );
            baseHealthText = content.Load<Texture2D>( "images/hud/baseHealthText" );
            baseHealthBar = content.Load<Texture2D>( "images/hud/baseHealthBar" );
            rotationOrigin = new Vector2( baseHealth.Width * 0.5f, baseHealth.Height * 0.5f );

            //health bar positions
            barRightOffset = new Vector2( baseHealth.Width * 0.5f - 2, -baseHealthBar.Height * 0.5f );
            // A full left bar ends 3 pixels inside the icon's left edge, and the right bar starts
            // 2 pixels inside its right edge.
            barLeftOffset = new Vector2( -baseHealth.Width * 0.5f + 3 - baseHealthBar.Width, -baseHealthBar.Height * 0.5f );
        }


        public override void Update()
        {
            GameplayScreen gameplayScreen = MyGameCore.GameManager.GameplayScreen;

            barProportion = gameplayScreen.PlayerBase.HealthProportion;
            barColor = gameplayScreen.PlayerBase.LowHealth ? MyGameCore.GameManager.ColorRed : MyGameCore.GameManager.ColorYellow;
        }


        public override void Draw( Camera camera )
        {
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;

            Vector2 playerBaseHealthPosition;
            Rectangle rect;
            Rectangle rectLeft, rectRight;

            Viewport viewport = camera.Viewport;

            //health
            playerBaseHealthPosition = new Vector2( viewport.Width * 0.5f, camera.Viewport.Height * 0.1f );

            // The source rectangle takes the leftmost fraction of the bar texture. For a 100-pixel
            // bar at 0.4 it is 40 pixels wide, and the int cast drops any fraction.
            rect = new Rectangle(0, 0, (int)( baseHealthBar.Width * barProportion ), baseHealthBar.Height );
            // The left bar is moved right by the missing width so that its right end stays at the
            // icon. At 0.4 it moves 60 pixels and spans 40.
            rectLeft = new Rectangle(
                (int)( playerBaseHealthPosition.X + barLeftOffset.X + baseHealthBar.Width * ( 1 - barProportion ) ),
                (int)( playerBaseHealthPosition.Y + barLeftOffset.Y ),
                (int)( baseHealthBar.Width * barProportion ),
                baseHealthBar.Height
                );

            rectRight = new Rectangle(
                (int)( playerBaseHealthPosition.X + barRightOffset.X ),
                (int)( playerBaseHealthPosition.Y + barRightOffset.Y ),
                (int)( baseHealthBar.Width * barProportion ),
                baseHealthBar.Height
                );

            // Flipping mirrors the same slice, so the texture's start sits against the icon on
            // both sides.
            spriteBatch.Draw( baseHealthBar, rectLeft, rect, barColor, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0 );
            spriteBatch.Draw( baseHealthBar, rectRight, rect, barColor );

            // The icon is drawn after the bars so that it overlays their ends.
            spriteBatch.Draw( baseHealth, playerBaseHealthPosition, null, Color.White, 0, rotationOrigin, 1, SpriteEffects.None, 0 );
            spriteBatch.Draw( baseHealthText, playerBaseHealthPosition, null, barColor, 0, rotationOrigin, 1, SpriteEffects.None, 0 );
        }
    }
}
