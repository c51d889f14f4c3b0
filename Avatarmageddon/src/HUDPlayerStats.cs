/*
 * Draws the first player's stats panel near the lower right of each camera: health, repair and
 * ammo bars, the current fire mode's ammo icon, the score and the wave count. LoadContent loads
 * the panel, bar and icon textures and works out each part's offset from the panel centre using
 * their sizes, so it must run before Draw. Update copies the player's values and colours into
 * fields each frame, and Draw only reads those fields and places everything relative to the panel
 * centre. The score and wave strings are reused StringBuilders that are cleared and refilled in
 * Update.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Render;
using ObdaRix.Helper;
using ObdaRix.View;

using Avatarmageddon_Data;

namespace Avatarmageddon
{
    class HUDPlayerStats: HUDObject
    {
        private Texture2D baseStats;
        private Texture2D statBar;
        private Vector2 rotationOrigin;
        
        private Color textColor;

        private Color ammoBarColor;
        private Color healthBarColor;
        private Color repairBarColor;

        /// <summary>
        /// Bar fill fractions, used directly as width multipliers by DrawBar; 1 shows the full bar.
        /// </summary>
        private float ammoBarProportion;
        private float healthBarProportion;
        private float repairBarProportion;
        /// <summary>
        /// Indexed by (int)FireMode, so it needs one slot per fire mode. A FireMode value of COUNT
        /// or more would throw in Draw.
        /// </summary>
        private Texture2D[] ammoIcon = new Texture2D[(int)FireMode.COUNT];
        /// <summary>
        /// Index into ammoIcon, copied from the weapon's FireMode in Update.
        /// </summary>
        private int ammoType;
        private StringBuilder scoreText = new StringBuilder(16);
        private StringBuilder wavesText = new StringBuilder(16);

        private Vector2 ammoBarOffset;
        private Vector2 healthBarOffset;
        private Vector2 repairBarOffset;
        private Vector2 ammoTypeOffset;
        private Vector2 scoreTextOffset;
        private Vector2 wavesTextOffset;

        public HUDPlayerStats(HUD hud, float zDepth, string _name)
            : base(hud, zDepth, _name)
        {
            Reset();
        }

        /// <summary>
        /// Reset zeroes the offsets that LoadContent computes, so if it runs after loading, every
        /// part is drawn at the panel centre until LoadContent runs again.
        /// </summary>
        public override void Reset()
        {
            textColor = Color.White;

            ammoBarColor = Color.White;
            healthBarColor = Color.White;
            repairBarColor = Color.White;

            ammoBarProportion = 0.0f;
            healthBarProportion = 0.0f;
            repairBarProportion = 0.0f;
            ammoType = 0;
            ammoBarOffset = Vector2.Zero;
            healthBarOffset = Vector2.Zero;
            repairBarOffset = Vector2.Zero;
            ammoTypeOffset = Vector2.Zero;
            scoreTextOffset = Vector2.Zero;
            wavesTextOffset = Vector2.Zero;
        }

        public override void LoadContent(ContentManager content)
        {
            baseStats = content.Load<Texture2D>("images/hud/playerStats");
            statBar = content.Load<Texture2D>("images/hud/playerStatsBar");
            ammoIcon[(int)FireMode.Pistol] = content.Load<Texture2D>("images/hud/ammoPistol");
            ammoIcon[(int)FireMode.MachineGun] = content.Load<Texture2D>("images/hud/ammoMachineGun");
            ammoIcon[(int)FireMode.Shotgun] = content.Load<Texture2D>("images/hud/ammoShotgun");
            ammoIcon[(int)FireMode.Single] = content.Load<Texture2D>("images/hud/ammoSingle");
            ammoIcon[(int)FireMode.Rapid] = content.Load<Texture2D>("images/hud/ammoRapid");
            ammoIcon[(int)FireMode.Cluster] = content.Load<Texture2D>("images/hud/ammoCluster");

            // The panel is drawn with this origin, so centerPosition in Draw is the middle of the
            // panel.
            rotationOrigin = new Vector2(baseStats.Width * 0.5f, baseStats.Height * 0.5f);

            // The three bars stack one bar-height apart around the panel centre: health sits above
            // the centre line, repair is centred on it, and ammo starts just below it. All
            // start 74 pixels in from the panel's left edge.
            healthBarOffset = new Vector2(baseStats.Width * -0.5f + 74.0f, -statBar.Height * 0.5f - statBar.Height);
            repairBarOffset = new Vector2(baseStats.Width * -0.5f + 74.0f, -statBar.Height * 0.5f);
            ammoBarOffset = new Vector2(baseStats.Width * -0.5f + 74.0f, statBar.Height * 0.5f);
            // The icon anchor is 38 pixels from the panel's left and 83 from its top, and Draw
            // centres the icon on it. Score text is right-aligned 8 pixels in from the right edge
            // and 11 down from the top; the wave text is centred 50 pixels in from the right edge
            // and 3 below the centre line.
            ammoTypeOffset = new Vector2(baseStats.Width * -0.5f + 38.0f, baseStats.Height * -0.5f + 83.0f);
            scoreTextOffset = new Vector2(baseStats.Width * 0.5f - 8.0f, baseStats.Height * -0.5f + 11);
            wavesTextOffset = new Vector2(baseStats.Width * 0.5f - 50.0f, 3.0f);
        }

        public override void Update()
        {
            GameplayScreen gs = MyGameCore.GameManager.GameplayScreen;
            ammoBarProportion = gs.Player1.Weapon.AmmoRemainingProportion;
            healthBarProportion = gs.Player1.HealthProportion;
            repairBarProportion = gs.Player1.RepairEnergyProportion;
            ammoType = (int)gs.Player1.Weapon.FireMode;

            LocalPlayer player = gs.Player1;
            ammoBarColor = MyGameCore.GameManager.ColorBlue;
            // While a damage boost, or below it invulnerability, is active, the bar pulses between
            // its base colour and a second colour through Utils.GetPulsedColor, using 0.2 and the
            // current game time.
            if (player.Weapon.DamageBoostActive)
            {
                ammoBarColor = Utils.GetPulsedColor(ammoBarColor, MyGameCore.GameManager.ColorAqua, 0.2f, GameCore.GameTime);
            }
            healthBarColor = MyGameCore.GameManager.ColorRed;
            if (player.IsInvulnerable)
            {
                healthBarColor = Utils.GetPulsedColor(healthBarColor, MyGameCore.GameManager.ColorWhite, 0.2f, GameCore.GameTime);
            }
            repairBarColor = MyGameCore.GameManager.ColorYellow;

            textColor = MyGameCore.GameManager.ColorBlue;

            // Setting Length to 0 reuses the builder's buffer instead of making a new string each
            // frame. The wave text reads as current / total, such as 3 / 10.
            scoreText.Length = 0;
            scoreText.Append(MyGameCore.GameManager.Score.CurrentScore);

            wavesText.Length = 0;
            wavesText.Append(gs.CurrentWave);
            wavesText.Append(" / ");
            wavesText.Append(gs.TotalWaves);
        }

        public override void Draw(Camera camera)
        {
            SpriteBatch sb = GameCore.ScreenManager.SpriteBatch;

            // Places the panel so its right and bottom edges sit at 90% of the viewport size. For
            // a 1280×720 viewport and a 300×120 panel, the centre is (1002, 588) and the panel
            // spans x 852–1152 and y 528–648.
            Vector2 centerPosition = new Vector2(camera.Viewport.Width * 0.9f - baseStats.Width * 0.5f, camera.Viewport.Height * 0.9f - baseStats.Height * 0.5f);

            Vector2 ammoIconPosition = centerPosition + ammoTypeOffset
                - new Vector2(ammoIcon[ammoType].Width * 0.5f, ammoIcon[ammoType].Height * 0.5f);

            // The bars are drawn before the panel, so the panel art is layered on top of them.
            DrawBar(camera, ref centerPosition, ref ammoBarOffset, statBar, ammoBarProportion, ammoBarColor);
            DrawBar(camera, ref centerPosition, ref healthBarOffset, statBar, healthBarProportion, healthBarColor);
            DrawBar(camera, ref centerPosition, ref repairBarOffset, statBar, repairBarProportion, repairBarColor);
            sb.Draw(baseStats, centerPosition, null, Color.White, 0.0f, rotationOrigin, 1.0f, SpriteEffects.None, 0.0f);
            sb.Draw(ammoIcon[ammoType], ammoIconPosition, Color.White);
            HUD.DrawTextRight(HUD.FontSmall, scoreText, centerPosition + scoreTextOffset, textColor, false);
            HUD.DrawTextCentered(HUD.FontSmall, wavesText, centerPosition + wavesTextOffset, textColor, false);
        }

        /// <summary>
        /// Source and destination widths both scale by proportion, so the bar is cropped from its
        /// left edge rather than squashed. For a 200-pixel bar at 0.35, the left 70 pixels of the
        /// texture are drawn 70 pixels wide; at 0 nothing shows. The ref parameters are only read.
        /// </summary>
        private void DrawBar(Camera camera, ref Vector2 centerPosition, ref Vector2 offset, Texture2D barTexture, float proportion, Color color)
        {
            SpriteBatch sb = GameCore.ScreenManager.SpriteBatch;

            Rectangle sourceRectangle = new Rectangle(0, 0, (int)(barTexture.Width * proportion), barTexture.Height);

            Rectangle fillRectangle = new Rectangle((int)(centerPosition.X + offset.X), (int)(centerPosition.Y + offset.Y),
                (int)(barTexture.Width * proportion), barTexture.Height);

            sb.Draw(barTexture, fillRectangle, sourceRectangle, color);
        }
    }
}
