using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Input;
using ObdaRix.Helper;
using ObdaRix.Sound;

namespace ObdaRix.Screen
{
	/// <summary>
	/// A menu list entry supporting two toggle states with different visual 
	/// textures, ie yes/no, true/false.
	/// </summary>
	public class ToggleMenuEntry : MenuEntry
	{
		private Texture2D yesTexture;
		private Texture2D noTexture;
		private Texture2D currentToggleTexture;
		private string yesTextureName;
		private string noTextureName;
		private float width;
		private bool setting;
		
		/// <summary>
		/// Gets or sets the texture name for the textured image to be
		/// shown in yes mode.
		/// </summary>
		public string YesTextureName
		{
			get { return yesTextureName; }
			set { yesTextureName = value; }
		}

		/// <summary>
		/// Gets or sets the texture name for the textured image to be
		/// shown in no mode.
		/// </summary>
		public string NoTextureName
		{
			get { return noTextureName; }
			set { noTextureName = value; }
		}
		
		/// <summary>
		/// Gets the current width of the visual entry.
		/// </summary>
		public override float Width
		{
			get { return width; }
		}
		
		/// <summary>
		/// Gets the toggle setting.
		/// </summary>
		public bool Setting
		{
			get { return setting; }
		}
		
		public override bool AllowLeftRightInput
		{
			get { return true; }
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="_textureName">Texture resource name with the text image</param>
		/// <param name="_yesTextureName">Texture resource name for the yes option image</param>
		/// <param name="_noTextureName">Texture resource name for the no option image</param>
		/// <param name="_selectionSound">Sound played when user selects this option</param>
		/// <param name="_setting">Starting @Setting@ value</param>
		public ToggleMenuEntry(string _textureName, string _yesTextureName, string _noTextureName, string _selectionSound, bool _setting) :
			base(_textureName, _selectionSound)
		{
			yesTextureName = _yesTextureName;
			noTextureName = _noTextureName;
			setting = _setting;
		}
		
		/// <summary>
		/// Load all texture resource content.
		/// </summary>
		public override void LoadContent()
		{
			base.LoadContent();
			
			// only load these if they were specified
			if (yesTextureName != null)
				yesTexture = GameCore.Game.Content.Load<Texture2D>(yesTextureName);
			if (noTextureName != null)
				noTexture = GameCore.Game.Content.Load<Texture2D>(noTextureName);
				
			// This must run after loading, otherwise currentToggleTexture stays null until the
			// first toggle.
			SetCurrentDrawTexture();
		}
		
		/// <summary>
		/// Set the current textured image for the toggle mode image. 
		/// </summary>
		private void SetCurrentDrawTexture()
		{
			currentToggleTexture = setting ? yesTexture : noTexture;
		}
		
		/// <summary>
		/// toggle the bool setting
		/// </summary>
		private void ToggleSetting()
		{
			setting = !setting;
			SetCurrentDrawTexture();
		}
		
		/// <summary>
		/// event when an entry is user selected
		/// </summary>
		protected internal override void OnSelectEntry()
		{
			ToggleSetting();
			
			base.OnSelectEntry();
		}
		
		/// <summary>
		/// event when entry or screen gets dpad-L or analog-Left input
		/// </summary>
		protected internal override void OnInputLeft()
		{
			// Left and right both just flip the value, because there are only two states.
			ToggleSetting();
			
			base.OnInputLeft();
		}
		
		/// <summary>
		/// event when entry or screen gets dpad-R or analog-Right input
		/// </summary>
		protected internal override void OnInputRight()
		{
			ToggleSetting();
			
			base.OnInputRight();
		}
		
#region Draw
		/// <summary>
		/// Draw wrapper, for default draw and if mode has toggle mode image
		/// </summary>
		/// <param name="screen">Screen object that contains this list entry.</param>
		/// <param name="position">2D position of the entry.</param>
		/// <param name="gameTime">Framewise time object.</param>
		public override void Draw(MenuScreen screen, Vector2 position, GameTime gameTime)
		{
			base.Draw(screen, position, gameTime);
			
			// Both textures are needed, because the toggle image is placed using the text
			// texture's size.
			if (currentToggleTexture != null && Texture != null)
			{
				// calculate an offset for the toggle image, position to the right of the 
				// text image, with extra offset
				float extraOffset = 0.050000012f;
				// The image sits 5% of the text width past the text's right edge, and 2.5% of the
				// text height down. A 200x40 text image at (100,50) gives (310,51).
				Vector2 toggleImagePos = new Vector2
				(
				 position.X + Texture.Width*(1f+extraOffset), 
				 position.Y + Texture.Height*extraOffset*.5f
				);
				
				GameCore.ScreenManager.SpriteBatch.Draw
					(
					currentToggleTexture, 
					toggleImagePos.ToIntVector(), 
					null,
					Color, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0f);
			}
		}
#endregion // Draw

	} // class ToggleMenuEntry
} // namespace ObdaRix.Screen
