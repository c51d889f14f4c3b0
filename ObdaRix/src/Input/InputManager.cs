/*
 * Polls four gamepads, the keyboard and the mouse once per frame while the game window is active.
 * It keeps the previous and current state of each device, so callers can tell a press or release
 * this frame from a held input. Player slots 0 to 3 map to controllers through
 * playerControllerMap. Per-player queries return neutral values for an empty slot, while the
 * queries without a player check every controller, mapped or not. Each Update also recounts mapped
 * controllers that are inactive and raises events when that count changes. Mouse positions are
 * averaged over recent frames and can be clamped to the viewport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ObdaRix.Input
{
	public class InputManager : GameComponent
	{
		private const int MAX_INPUTS = 4;
		private const int MOUSE_SMOOTHING_FRAMES = 3;

		/// <summary>
		/// Indexed by controller number; filled once in the constructor and never replaced, so map
		/// entries keep pointing at live objects.
		/// </summary>
		private ControllerState[] controllers	= new ControllerState[MAX_INPUTS];
		
		private int numActiveControllers					= 0;
		private int numSetControllers						= 0;
		/// <summary>
		/// Count from the previous Update, compared with the new count to choose which event to
		/// raise.
		/// </summary>
		private int numPlayerControllersDisconnected	= 0;

		/// <summary>
		/// Holds keys 0 to 3 from construction; a null value marks an empty slot. The same
		/// ControllerState can sit in more than one slot.
		/// </summary>
		private Dictionary<int, ControllerState>	playerControllerMap	= new Dictionary<int, ControllerState>();

		private KeyboardState currentKeyboardState;
		private KeyboardState lastKeyboardState;

		private MouseState currentMouseState;
		private MouseState lastMouseState;
		/// <summary>
		/// Ring buffer of raw positions that starts at zero, so early averages are pulled toward
		/// the origin: with the mouse held at X=300, the smoothed X reads 100, then 200, then 300.
		/// </summary>
		private Vector2[] mouseSmoothing	= new Vector2[MOUSE_SMOOTHING_FRAMES];
		private int mouseCurrentSmoothingFrame	= 0;
		private Vector2 lastMouseSmoothPos		= Vector2.Zero;
		private Vector2 currentMouseSmoothPos	= Vector2.Zero;
		private bool containMouse = false;

		private bool vibrationEnabled	= true;
		
		public event EventHandler<EventArgs> ControllerDisconnected;
		public event EventHandler<EventArgs> ControllerReconnected;
		public event EventHandler<EventArgs> AllControllersReconnected;
		public int NumberActiveControllers	{ get { return numActiveControllers; } }

		public bool UseController	{ get { return true; } }

		public bool ContainMouse
		{
			get { return containMouse; }
			set { containMouse = value; }
		}

		public bool VibrationEnabled
		{
			get { return vibrationEnabled; }
			set { vibrationEnabled = value; }
		}

		/// <summary>
		/// These dereference the slot directly, so reading one for an empty slot throws; check
		/// IsSet first.
		/// </summary>
		public PlayerIndex Player1	{ get { return playerControllerMap[0].PlayerIndex; } }
		public PlayerIndex Player2	{ get { return playerControllerMap[1].PlayerIndex; } }
		public PlayerIndex Player3	{ get { return playerControllerMap[2].PlayerIndex; } }
		public PlayerIndex Player4	{ get { return playerControllerMap[3].PlayerIndex; } }

		/// <summary>
		/// Each menu property counts an input only on the frame it goes down, so holding a key does
		/// not repeat the action.
		/// </summary>
		public bool MenuUp { get { return IsButtonPress(Buttons.DPadUp) || IsButtonPress(Buttons.LeftThumbstickUp) || IsKeyPress(Keys.Up); } }
		public bool MenuDown { get { return IsButtonPress(Buttons.DPadDown) || IsButtonPress(Buttons.LeftThumbstickDown) || IsKeyPress(Keys.Down); } }
		public bool MenuLeft { get { return IsButtonPress(Buttons.DPadLeft) || IsButtonPress(Buttons.LeftThumbstickLeft) || IsKeyPress(Keys.Left); } }
		public bool MenuRight { get { return IsButtonPress(Buttons.DPadRight) || IsButtonPress(Buttons.LeftThumbstickRight) || IsKeyPress(Keys.Right); } }
		public bool MenuSelect { get { return IsButtonPress(Buttons.A) || IsKeyPress(Keys.A) || IsKeyPress(Keys.Enter) || IsMouseButtonLeftPress; } }
		public bool MenuCancel { get { return IsButtonPress(Buttons.B) || IsKeyPress(Keys.B) || IsKeyPress(Keys.Escape) || IsMouseButtonRightPress; } }
		/// <summary>
		/// Escape sets ExitGame, PauseGame and MenuCancel in the same frame, so the caller decides
		/// which one wins.
		/// </summary>
		public bool ExitGame { get { return IsButtonPress(Buttons.Back) || IsKeyPress(Keys.Escape); } }
		public bool PauseGame { get { return IsButtonPress(Buttons.Start) || IsKeyPress(Keys.Escape); } }

		/// <summary>
		/// These report the smoothed position, not the raw mouse state.
		/// </summary>
		public float MouseX	{ get { return currentMouseSmoothPos.X; } }
		public float MouseY	{ get { return currentMouseSmoothPos.Y; } }
		public Vector2 MousePos	{ get { return currentMouseSmoothPos; } }
		public float MouseDeltaX	{ get { return currentMouseSmoothPos.X - lastMouseSmoothPos.X; } }
		public float MouseDeltaY	{ get { return currentMouseSmoothPos.Y - lastMouseSmoothPos.Y; } }
		public Vector2 MouseDeltaPos	{ get { return currentMouseSmoothPos - lastMouseSmoothPos; } }
		public bool IsMouseButtonLeftPress		{ get { return currentMouseState.LeftButton == ButtonState.Pressed && lastMouseState.LeftButton == ButtonState.Released; } }
		public bool IsMouseButtonLeftRelease	{ get { return currentMouseState.LeftButton == ButtonState.Released && lastMouseState.LeftButton == ButtonState.Pressed; } }
		public bool IsMouseButtonLeftDown		{ get { return currentMouseState.LeftButton == ButtonState.Pressed; } }
		public bool IsMouseButtonRightPress		{ get { return currentMouseState.RightButton == ButtonState.Pressed && lastMouseState.RightButton == ButtonState.Released; } }
		public bool IsMouseButtonRightRelease	{ get { return currentMouseState.RightButton == ButtonState.Released && lastMouseState.RightButton == ButtonState.Pressed; } }
		public bool IsMouseButtonRightDown		{ get { return currentMouseState.RightButton == ButtonState.Pressed; } }


		public InputManager()
			:base(GameCore.Game)
		{
			for (int i = 0; i < MAX_INPUTS; i++)
				controllers[i] = new ControllerState(i);

			// Creating the four keys up front means the indexer and the counts below never meet a
			// missing key.
			playerControllerMap[0]	= null;
			playerControllerMap[1]	= null;
			playerControllerMap[2]	= null;
			playerControllerMap[3]	= null;
		}

		public override void Update(GameTime gameTime)
		{
			// While inactive, nothing is polled, so a press seen in the last active frame keeps
			// reading as a press until the next active Update.
			if (!GameCore.Game.IsActive)
				return;

			foreach (ControllerState controller in controllers)
				controller.Update();

			numActiveControllers	= controllers.Count(n => n.IsActive);
			numSetControllers		= playerControllerMap.Count(n => n.Value != null);

			// Must run after the controller updates, because it reads their new IsActive values.
			HandleControllerDisconnects();

			// The previous state must be saved before reading the new one; swapping these lines
			// would make no key press ever register.
			lastKeyboardState		= currentKeyboardState;
			currentKeyboardState	= Keyboard.GetState();

			lastMouseState	= currentMouseState;
			currentMouseState	= Mouse.GetState();
			UpdateMousePosition();
		}

		private void HandleControllerDisconnects()
		{
			int lastCount	= numPlayerControllersDisconnected;
			// Only slots that have a controller are counted, so unplugging an unmapped pad raises
			// nothing.
			numPlayerControllersDisconnected	= playerControllerMap.Count(n => n.Value != null && !n.Value.IsActive);

			// With two mapped pads, unplugging one moves the count from 0 to 1 and raises
			// ControllerDisconnected. Replugging it moves 1 to 0 and raises ControllerReconnected,
			// then AllControllersReconnected. Two pads dropping in one frame raise a single event.
			if (numPlayerControllersDisconnected > lastCount){
				if (ControllerDisconnected != null)
					ControllerDisconnected(this, EventArgs.Empty);
			}
			else if (numPlayerControllersDisconnected < lastCount){
				if (ControllerReconnected != null)
					ControllerReconnected(this, EventArgs.Empty);

				if (numPlayerControllersDisconnected == 0){
					if (AllControllersReconnected != null)
						AllControllersReconnected(this, EventArgs.Empty);
				}
			}
		}

		private void UpdateMousePosition()
		{
			// Smoothing runs first, so the clamp below works on the averaged position.
			UpdateMouseSmoothing();

			//Contain the mouse inside screen if true
			if (containMouse)
			{
				int gameWidth, gameHeight;

				gameWidth = GameCore.Viewport.Width;
				gameHeight = GameCore.Viewport.Height;

				// Writes the clamped smoothed position back as the cursor position, which then
				// becomes the raw sample for the next frame.
				Mouse.SetPosition((int)MathHelper.Clamp(MouseX, 0, gameWidth), (int)MathHelper.Clamp(MouseY, 0, gameHeight));
			}
		}

		private void UpdateMouseSmoothing()
		{
			// Overwrites the oldest sample in the ring.
			mouseSmoothing[mouseCurrentSmoothingFrame].X	= currentMouseState.X;
			mouseSmoothing[mouseCurrentSmoothingFrame].Y	= currentMouseState.Y;

			lastMouseSmoothPos		= currentMouseSmoothPos;
			currentMouseSmoothPos	= Vector2.Zero;
			
			int numMouseSmoothing	= mouseSmoothing.Length;
			for (int i = 0; i < numMouseSmoothing; i++)
				currentMouseSmoothPos	+= mouseSmoothing[i];
			
			// Divides by the full buffer length, including slots not yet filled, which produces
			// the ramp-up described on the buffer.
			currentMouseSmoothPos	/= numMouseSmoothing;

			// Cycles 0, 1, 2, 0, so each slot is reused every third frame.
			mouseCurrentSmoothingFrame	= (mouseCurrentSmoothingFrame + 1) % MOUSE_SMOOTHING_FRAMES;
		}

		public bool IsSet(PlayerIndex playerIndex)	{ return playerControllerMap[(int)playerIndex] != null; }

		/// <summary>
		/// Binds the lowest-numbered controller that pressed the button this frame. It does not
		/// check other slots, so one pad can end up assigned to two players.
		/// </summary>
		public bool SetPlayer(PlayerIndex playerIndex, Buttons button){
			for (int i = 0; i < MAX_INPUTS; i++){
				if (controllers[i].IsButtonPress(button)){
					playerControllerMap[(int)playerIndex]	= controllers[i];
					return true;
				}
			}
			return false;
		}

		public bool SetPlayer(PlayerIndex playerIndex, int controller)
		{
			// Clamps out-of-range numbers instead of rejecting them: 7 maps to controller 3 and -1
			// maps to controller 0, so this always returns true.
			playerControllerMap[(int)playerIndex]	= controllers[(int)MathHelper.Clamp(controller, 0, MAX_INPUTS - 1)];
			return true;
		}

		public void ResetPlayer(PlayerIndex playerIndex)	{ playerControllerMap[(int)playerIndex]	= null; }

		public bool IsButtonDown(Buttons button){
			for (int i = 0; i < MAX_INPUTS; i++){
				if (controllers[i].IsButtonDown(button))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Scans all four controllers, including unmapped ones, and stops at the first match.
		/// </summary>
		public bool IsButtonPress(Buttons button){
			for (int i = 0; i < MAX_INPUTS; i++){
				if (controllers[i].IsButtonPress(button))
					return true;
			}
			return false;
		}

		public bool IsButtonRelease(Buttons button){
			for (int i = 0; i < MAX_INPUTS; i++){
				if (controllers[i].IsButtonRelease(button))
					return true;
			}
				
			return false;
		}

		public bool IsButtonDown(Buttons button, PlayerIndex playerIndex){
			var player	= playerControllerMap[(int)playerIndex];
			if (player == null) return false;

			return player.IsButtonDown(button);
		}	

		public bool IsButtonPress(Buttons button, PlayerIndex playerIndex){
			var player	= playerControllerMap[(int)playerIndex];
			if (player == null) return false;

			return player.IsButtonPress(button);
		}

		public bool IsButtonRelease(Buttons button, PlayerIndex playerIndex){
			var player	= playerControllerMap[(int)playerIndex];
			if (player == null) return false;

			return player.IsButtonRelease(button);
		}

		public Vector2 LeftThumbstick(PlayerIndex playerIndex){
			var player	= playerControllerMap[(int)playerIndex];

			if (player == null)
				return Vector2.Zero;
			else
				return player.LeftThumbstick;
		}

		public Vector2 RightThumbstick(PlayerIndex playerIndex){
			var player	= playerControllerMap[(int)playerIndex];

			if (player == null)
				return Vector2.Zero;
			else
				return player.RightThumbstick;
		}

		public float LeftTrigger(PlayerIndex playerIndex){
			var player	= playerControllerMap[(int)playerIndex];

			if (player == null)
				return 0;
			else
				return player.LeftTrigger;
		}

		public float RightTrigger(PlayerIndex playerIndex){
			var player	= playerControllerMap[(int)playerIndex];

			if (player == null)
				return 0;
			else
				return player.RightTrigger;
		}

		public bool IsKeyDown(Keys key)		{ return currentKeyboardState.IsKeyDown(key); }
		/// <summary>
		/// Needs both keyboard snapshots from Update; before two updates have run, the previous
		/// state is the default, in which every key is up.
		/// </summary>
		public bool IsKeyPress(Keys key)		{ return currentKeyboardState.IsKeyDown(key) && lastKeyboardState.IsKeyUp(key); }
		public bool IsKeyRelease(Keys key)	{ return currentKeyboardState.IsKeyUp(key) && lastKeyboardState.IsKeyDown(key); }

		public void SetVibration(float left, float right, float duration)
		{
			// With vibration disabled, no new vibration is sent, but nothing here stops a
			// vibration already running.
			if (vibrationEnabled){
				for (int i = 0; i < MAX_INPUTS; i++){
					if (controllers[i].IsActive)
						controllers[i].SetVibration(left, right, duration);
				}
			}
		}

		public void SetVibration(PlayerIndex playerIndex, float left, float right, float duration)
		{
			if (vibrationEnabled){
				// Unlike the overload above, this one does not check IsActive before calling
				// SetVibration.
				var player	= playerControllerMap[(int)playerIndex];

				if (player != null)
					player.SetVibration(left, right, duration);
			}
		}

	}
}
