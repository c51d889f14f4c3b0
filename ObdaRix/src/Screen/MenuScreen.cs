/*
 * Runs a vertical list of menu entries. Input either moves a single focus between entries,
 * skipping disabled ones, or goes straight to the focused entry, while select, left/right and
 * cancel go to virtual hooks that subclasses can override. Subclasses fill MenuEntries before
 * LoadContent, which loads every entry and marks the focused one. Update lays the list out around
 * a point set by the centering factors, but only while this screen is on top, and Draw stacks the
 * entries downward from that point.
 */
using System;
using System.Collections.Generic;
using ObdaRix.Input;
using ObdaRix.Sound;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Screen {

	public abstract class MenuScreen : GameScreen {
		
		private const float DEFAULT_ENTRY_SPACING = 1.2f;
		private const float DEFAULT_MENU_VERTICAL_CENTERING = 0.5f;
		private const float DEFAULT_MENU_HORIZONTAL_CENTERING = 0.5f;

		private const string MOVE_CUE = "Menu_Move";
		private const string ACCEPT_CUE = "Menu_Accept";

		private List<MenuEntry>	menuEntries						= new List<MenuEntry>();
		/// <summary>
		/// Indexes menuEntries, and HandleInput keeps HasFocus set on the entry it names and
		/// cleared on the one it leaves.
		/// </summary>
		private int				focusEntry						= 0;
		private Vector2			position						= Vector2.Zero;
		protected float			entrySpacing					= DEFAULT_ENTRY_SPACING;
		protected float			verticalCentering				= DEFAULT_MENU_VERTICAL_CENTERING;
		protected float			horizontalCentering				= DEFAULT_MENU_HORIZONTAL_CENTERING;
		private Texture2D		backgroundTexture;

		
		protected IList<MenuEntry> MenuEntries {
			get { return menuEntries; }
		}

		protected Texture2D BackgroundTexture {
			get { return backgroundTexture; }
			set { backgroundTexture = value; }
		}
		

		public MenuScreen() 
			: base( ScreenType.Menu, ScreenAlphaType.Opaque ) {
		}

		public MenuScreen( ScreenAlphaType _screenAlphaType ) 
			: base( ScreenType.Menu, _screenAlphaType ) {
		}

		public override void LoadContent() {
			base.LoadContent();

			foreach (MenuEntry menuEntry in menuEntries) {
				menuEntry.LoadContent();
			}

			// focusEntry starts at 0, so the list needs at least one entry by this point.
			menuEntries[focusEntry].HasFocus = true;
		}

		public override void HandleInput() {

			// Let the focused entry handle input on its own when it asks to
			if (menuEntries[focusEntry].WantsToHandleInput) {
				menuEntries[focusEntry].HandleInput();
			}

			else {

				InputManager inputManager = GameCore.InputManager;
				SoundManager soundManager = GameCore.SoundManager;

				// Only one action is taken per call, checked in this order: up, down, select,
				// left, right, cancel.
				if (inputManager.MenuUp) {
					soundManager.PlayCue(MOVE_CUE);
					menuEntries[focusEntry].HasFocus = false;
					do {
						// Adding Count keeps the left operand non-negative, since C# % keeps the
						// dividend's sign: with 3 entries, focus 0 moves to (0 - 1 + 3) % 3 = 2.
						// The loop keeps stepping past disabled entries.
						focusEntry = (focusEntry - 1 + menuEntries.Count) % menuEntries.Count;
					} while(menuEntries[focusEntry].Disabled);
					menuEntries[focusEntry].HasFocus = true;
				}

				else if (inputManager.MenuDown) {
					soundManager.PlayCue(MOVE_CUE);
					menuEntries[focusEntry].HasFocus = false;
					do {
						// Wraps from the last entry to the first: with 3 entries, focus 2 gives (2
						// + 1) % 3 = 0.
						focusEntry = (focusEntry + 1) % menuEntries.Count;
					} while(menuEntries[focusEntry].Disabled);
					menuEntries[focusEntry].HasFocus = true;
				}

				else if (inputManager.MenuSelect) {
					OnSelectEntry(focusEntry);
				}
				else if (inputManager.MenuLeft) {
					OnEntryInputLeft(focusEntry);
				}
				else if (inputManager.MenuRight) {
					OnEntryInputRight(focusEntry);
				}
				else if (inputManager.MenuCancel) {
					// Cancel plays the accept cue before the overridable OnCancel runs.
					soundManager.PlayCue(ACCEPT_CUE);
					OnCancel();
				}

			}
		}


		/// <summary>
		/// Acts on the focused entry, and HandleInput passes focusEntry, so the argument names the
		/// same entry.
		/// </summary>
		protected virtual void OnSelectEntry(int entryIndex) {
			GameCore.SoundManager.PlayCue(menuEntries[focusEntry].SelectionSound);
			menuEntries[focusEntry].OnSelectEntry();
		}

		protected virtual void OnEntryInputRight(int entryIndex) {
			// The sound plays only when the entry accepts left/right input; otherwise the press
			// does nothing.
			if (menuEntries[focusEntry].AllowLeftRightInput) {
				GameCore.SoundManager.PlayCue(menuEntries[focusEntry].SelectionSound);

				menuEntries[focusEntry].OnInputRight();
			}
		}

		protected virtual void OnEntryInputLeft(int entryIndex) {
			if (menuEntries[focusEntry].AllowLeftRightInput) {
				GameCore.SoundManager.PlayCue(menuEntries[focusEntry].SelectionSound);

				menuEntries[focusEntry].OnInputLeft();
			}
		}
	
		/// <summary>
		/// Has the EventHandler shape so it can be subscribed to an event, and forwards to the
		/// overridable OnCancel.
		/// </summary>
		protected void OnCancel(object sender, EventArgs e) {
			OnCancel();
		}

		protected virtual void OnCancel() {
			ExitScreen();
		}

		public override void Update(GameTime gameTime, ScreenState bestAvailableState) {
			base.Update(gameTime, bestAvailableState);


			// if not the topmost screen, don't update the menu entries. 
			if (GameCore.ScreenManager.TopScreen != this) {
				return;
			}
	
			foreach (MenuEntry menuEntry in menuEntries) {
				menuEntry.Update(this, gameTime);
			}

			// The first entry's height stands in for every entry when centering.
			float entryHeight = menuEntries[0].Height;

			// The top of the list is raised by half its unspaced height: viewport height 600,
			// centering 0.5 and 4 entries of height 30 give 300 - 60 = 240.
			position = new Vector2( 
				GameCore.Viewport.Width * horizontalCentering,
				GameCore.Viewport.Height * verticalCentering - (menuEntries.Count * entryHeight / 2.0f)
			);

		}

		public override void Draw(GameTime gameTime) {

			if( BackgroundTexture != null ) {
				GameCore.ScreenManager.SpriteBatch.Draw( BackgroundTexture, Vector2.Zero, Color.White );
			}

			Vector2 menuItemPosition = position;

			foreach (MenuEntry menuEntry in menuEntries) {
				menuEntry.Draw(this, menuItemPosition, gameTime);
				// Each step is the entry height times the spacing, floored: height 30 at 1.2
				// advances 36.
				menuItemPosition.Y += (int)Math.Floor(menuEntry.Height * entrySpacing);
			}

		}

	}

}
