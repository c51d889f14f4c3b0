/*
 * Wraps one gamepad slot and must be updated once per frame. Update moves the previous snapshot
 * into last before polling a new one, so the press and release checks compare two consecutive
 * frames. Vibration is started with a duration and counted down in Update, which switches the
 * motors off when the time runs out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Helper;

namespace ObdaRix.Input
{
	internal class ControllerState
	{
		public PlayerIndex	PlayerIndex		{ get { return (PlayerIndex)controllerIndex; } }
		public bool			IsActive		{ get { return current.IsConnected; } }
		public bool			IsVibrating		{ get { return isVibrating; } }
		public Vector2		LeftThumbstick	{ get { return current.ThumbSticks.Left; } }
		public Vector2		RightThumbstick	{ get { return current.ThumbSticks.Right; } }
		public float		LeftTrigger		{ get { return current.Triggers.Left; } }
		public float		RightTrigger	{ get { return current.Triggers.Right; } }

		private int				controllerIndex;
		private	GamePadState	current;
		private	GamePadState	last;

		private float			vibrationTimeRemaining;
		private bool			isVibrating;

		/// <summary>
		/// Stops the motors on this slot so they agree with isVibrating, which starts false.
		/// </summary>
		public ControllerState(int _controllerIndex)
		{
			controllerIndex	= _controllerIndex;

			GamePad.SetVibration((PlayerIndex)controllerIndex, 0, 0);
		}

		public void Update()
		{
			last					= current;
			current					= GamePad.GetState((PlayerIndex)controllerIndex);

			if (isVibrating)
			{
				// The countdown runs only while vibrating, and only inside Update, so vibration
				// outlasts its duration if Update stops being called.
				vibrationTimeRemaining -= GameCore.GameTime.GetElapsedSeconds();

				if (vibrationTimeRemaining <= 0)
				{
					GamePad.SetVibration((PlayerIndex)controllerIndex, 0, 0);
					isVibrating			= false;
				}
			}
		}

		public bool IsButtonDown(Buttons button)
		{
			return current.IsButtonDown(button);
		}

		public bool IsButtonPress(Buttons button)
		{
			// True only on the frame the button goes down; while it is held, later frames give
			// false.
			return current.IsButtonDown(button) && last.IsButtonUp(button);
		}

		public bool IsButtonRelease(Buttons button)
		{
			return current.IsButtonUp(button) && last.IsButtonDown(button);
		}

		public void SetVibration(float left, float right, float duration)
		{
			GamePad.SetVibration((PlayerIndex)controllerIndex, left, right);

			// A negative duration is raised to 0, so the motors still start and are stopped by the
			// next Update.
			vibrationTimeRemaining	= Math.Max(0, duration);
			isVibrating				= true;
		}
	}
}
