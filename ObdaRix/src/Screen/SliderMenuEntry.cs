/*
 * A menu entry holding a value from 0 to 1 in steps of 0.1. Left and right input change the value,
 * and the entry draws it as a row of ten dots after its label texture. The value changes before
 * the base class raises LeftRightInput, so handlers read the new Setting.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;

namespace ObdaRix.Screen
{
    public class SliderMenuEntry : MenuEntry
    {
        private const float MIN_SETTING = 0.0f;
        private const float MAX_SETTING = 1.0f;
        private const int NUM_DOTS = 10;

        public string DotTextureName
        {
            get { return dotTextureName; }
            set { dotTextureName = value; } // Not reloading texture as UI's probably not built yet.
        }

        public override float Width
        {
            get { return width; }
        }

        public float Setting
        {
            get { return setting; }
        }

        private Texture2D dotTexture;
        private string dotTextureName;
        private float width;
        private float setting = MAX_SETTING;

        public override bool AllowLeftRightInput
        {
            get { return true; }
        }

        protected float IncrementSize
        {
            get { return 0.1f; }
        }

        public SliderMenuEntry(string _textureName, string _dotTextureName, string _selectionSound, float _setting)
            : base(_textureName, _selectionSound)
        {
            this.dotTextureName = _dotTextureName;
            // Out-of-range starting values are clamped; 1.5 becomes 1.0.
            this.setting = MathHelper.Clamp(_setting, MIN_SETTING, MAX_SETTING);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            if (this.dotTextureName != null)
            {
                this.dotTexture = GameCore.Game.Content.Load<Texture2D>(this.dotTextureName);
                    
            }
        }
        protected internal override void OnInputLeft()
        {
            // Rounding to (int)Log10(10) = 1 decimal place removes float drift, so 0.7 minus 0.1
            // stores 0.6 and dot counts stay exact. The clamp holds the value at 0 when it is
            // already there.
            setting = MathHelper.Clamp((float)Math.Round(setting - IncrementSize, (int)Math.Log10(NUM_DOTS)), MIN_SETTING, MAX_SETTING);
            base.OnInputLeft();
        }

        protected internal override void OnInputRight()
        {
            // Same rounding as left input; at 1.0 the clamp keeps it at 1.0.
            setting = MathHelper.Clamp((float)Math.Round(setting + IncrementSize, (int)Math.Log10(NUM_DOTS)), MIN_SETTING, MAX_SETTING);
            base.OnInputRight();
        }

        public override void Draw(MenuScreen screen, Vector2 position, GameTime gameTime)
        {
            base.Draw(screen, position, gameTime);

            if (dotTexture != null && Texture != null)
            {
                // A setting of 0.6 gives 6 filled dots and 4 dim ones.
                int dotsToFill = (int)Math.Round(setting / IncrementSize, 0);
                float percentageOffset = 0.050000012f;
                // Dots start just past the label, offset by about 5% of its width, and are squares
                // as tall as the label. For a 200×40 label at x, the first dot sits at x + 210 and
                // one pixel down, and each next dot is 40 pixels further.
                Rectangle dotRect = new Rectangle((int)(position.X + Texture.Width * (1f + percentageOffset)),
                                                  (int)(position.Y + Texture.Height * percentageOffset * 0.5f),
                                                  Texture.Height, Texture.Height);
                for (int dotNum = 0; dotNum < NUM_DOTS; dotNum++)
                {
                    // A disabled slider draws every dot in the entry's gray disabled color.
                    Color drawColor = dotNum < dotsToFill || Disabled ? Color : Color.DimGray;
                    GameCore.ScreenManager.SpriteBatch.Draw(dotTexture, dotRect, null, drawColor, 0f, Vector2.Zero, SpriteEffects.None, 0);
                    dotRect.X += Texture.Height;
                }
            }
            
        }


    }
}
