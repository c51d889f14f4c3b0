using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;

namespace ObdaRix.Screen
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    public class MenuEntry
    {
        /// <summary>
        /// Resting and focused sizes of the entry picture. At full pulse the picture is 10% larger.
        /// </summary>
        protected const float MIN_SCALE = 1.0f;
        protected const float MAX_SCALE = 1.1f;
        
        /// <summary>
        /// These are static and shared, so changing them affects every menu entry.
        /// </summary>
        static public Color selectedDarkColor = new Color(139, 0, 0);
        static public Color selectedLightColor = new Color(180, 0, 0);
        static public Color defaultColor = Color.White;

        static public float minScale = MIN_SCALE;
        static public float maxScale = MAX_SCALE;

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<EventArgs> Selected;

        /// <summary>
        /// Event raised when the menu entry is input left or right.
        /// </summary>
        public event EventHandler<EventArgs> LeftRightInput;
        #region Properties

        /// <summary>
        /// Texture resource name.
        /// </summary>
        public string TextureName
        {
            get { return textureName; }
            set { textureName = value; }
        }

        private Texture2D texture;
        private string textureName;

        /// <summary>
        /// Selection audio cue resource name.
        /// </summary>
        public string SelectionSound
        {
            get { return selectionSound; }
            set { selectionSound = value; }
        }

        private string selectionSound;

        /// <summary>
        /// Determines whether the menu screen allows to select this menu item.
        /// </summary>
        public bool Disabled
        {
            get { return disabled; }
            set { disabled = value; }
        }

        private bool disabled;

        /// <summary>
        /// Determines whether the user has set focus on this menu item.
        /// </summary>
        public bool HasFocus
        {
            get { return hasFocus; }
            set { hasFocus = value; }
        }

        private bool hasFocus;
        private float focusFade = 0.0f;
        private float interpolationAmount = 0.0f;
        private float scale = 1.0f;

        /// <summary>
        /// Gets the loaded texture for this entry (null by default).
        /// </summary>
        public Texture2D Texture
        {
            get { return texture; }
        }

        public virtual bool WantsToHandleInput
        {
            get { return false; } // By default we're lazy and will let the menus keep it.
        }

        public virtual bool AllowLeftRightInput
        {
            get { return false; }
        }

        public virtual float Height
        {
            get { return (texture != null) ? texture.Height : 0; }
        }

        public virtual float Width
        {
            get { return (texture != null) ? texture.Width : 0; }
        }

        protected virtual Color Color
        {
            get
            {
                Color color = defaultColor;
                if (disabled)
                {
                    color = new Color(Color.Gray, 0.3f);
                }
                else if (hasFocus)
                {
                    // The focus colour pulses between the dark and the light red, scaled down
                    // while focus is still fading in.
                    color = Color.Lerp(selectedDarkColor, selectedLightColor, interpolationAmount * focusFade);
                }
                return color;
            }
        }

        protected virtual float Scale
        {
            get { return scale; }
        }
        #endregion

        #region Initialization

        public MenuEntry(string _textureName, string _selectionSound)
        {
            this.textureName = _textureName;
            this.selectionSound = _selectionSound;
        }

        public virtual void LoadContent()
        {
            if (this.textureName != null)
            {
                this.texture = GameCore.Game.Content.Load<Texture2D>(this.textureName);
            }
        }

        #endregion

        #region Input
        /// <summary>
        /// Notifies subscribers that this entry has been selected.
        /// </summary>
        protected internal virtual void OnSelectEntry()
        {
            if (Selected != null)
                Selected(this, EventArgs.Empty);
        }

        protected internal virtual void OnInputLeft()
        {
            if (LeftRightInput != null)
                LeftRightInput(this, EventArgs.Empty);
        }

        protected internal virtual void OnInputRight()
        {
            if (LeftRightInput != null)
                LeftRightInput(this, EventArgs.Empty);
        }

        public virtual void HandleInput()
        {
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Update hook - might be used to handle transitions and interpolations of a item.
        /// </summary>
        public virtual void Update(MenuScreen screen, GameTime gameTime)
        {
            // The fade rate is 2 per second, so focus fully fades in or out in half a second.
            float fadeSpeed = gameTime.GetElapsedSeconds() * 2f;
            if (hasFocus)
            {
                focusFade = Math.Min(focusFade + fadeSpeed, 1);
                // While focused the pulse is recomputed each frame. On losing focus it decays at
                // the same rate as the fade.
                interpolationAmount = Utils.GetPulseInterpolation(1f, gameTime);
            }
            else
            {
                focusFade = Math.Max(focusFade - fadeSpeed, 0);
                interpolationAmount = Math.Max(interpolationAmount - fadeSpeed, 0);
            }

            // For example, with pulse 0.5 and fade 1 the scale is 1.05.
            scale = MathHelper.Lerp(minScale, maxScale, interpolationAmount * focusFade);
        }

        /// <summary>
        /// Draws via the GraphicsDevice using SpriteBatches the given
        /// entry at the specified location with the specified color.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, GameTime gameTime)
        {
            if (texture != null)
            {
                // The position is shifted up and left by half the extra size, so the picture grows
                // about its centre. For example, at scale 1.1 a 200 px wide picture moves 10 px
                // left.
                float offset = (Scale - 1f) * 0.5f;
                Vector2 drawPosition = new Vector2(position.X - texture.Width * offset, position.Y - texture.Height * offset);
                GameCore.ScreenManager.SpriteBatch.Draw(texture, drawPosition, null, Color, 0f, Vector2.Zero, Scale, SpriteEffects.None, 0);
            }
        }
        #endregion
    }
}
