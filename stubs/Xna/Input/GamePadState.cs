// Stand-in for the XNA Framework 3.1 (the game's host): one reading of a gamepad.

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Sticks, triggers and buttons of a gamepad at one moment. The default value is a
    /// disconnected pad with nothing pressed.
    /// </summary>
    public struct GamePadState
    {
        /// <summary>
        /// How far a stick or trigger must go before its direction or trigger button counts as down.
        /// </summary>
        private const float ButtonThreshold = 0.5f;

        private GamePadThumbSticks thumbSticks;
        private GamePadTriggers triggers;
        private Buttons buttons;
        private bool isConnected;

        /// <summary>
        /// A connected pad. The left stick's directions and the triggers also press their buttons
        /// (LeftThumbstickUp, LeftTrigger and so on) once they pass half way.
        /// </summary>
        public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger, params Buttons[] buttons)
        {
            thumbSticks = new GamePadThumbSticks(leftThumbStick, rightThumbStick);
            triggers = new GamePadTriggers(leftTrigger, rightTrigger);
            isConnected = true;

            this.buttons = 0;
            foreach (Buttons button in buttons)
                this.buttons |= button;

            Vector2 left = thumbSticks.Left;
            if (left.Y > ButtonThreshold)
                this.buttons |= Buttons.LeftThumbstickUp;
            if (left.Y < -ButtonThreshold)
                this.buttons |= Buttons.LeftThumbstickDown;
            if (left.X < -ButtonThreshold)
                this.buttons |= Buttons.LeftThumbstickLeft;
            if (left.X > ButtonThreshold)
                this.buttons |= Buttons.LeftThumbstickRight;
            if (triggers.Left > ButtonThreshold)
                this.buttons |= Buttons.LeftTrigger;
            if (triggers.Right > ButtonThreshold)
                this.buttons |= Buttons.RightTrigger;
        }

        public GamePadThumbSticks ThumbSticks
        {
            get { return thumbSticks; }
        }

        public GamePadTriggers Triggers
        {
            get { return triggers; }
        }

        public bool IsConnected
        {
            get { return isConnected; }
        }

        /// <summary>
        /// True when every button in the given flags is down.
        /// </summary>
        public bool IsButtonDown(Buttons button)
        {
            return (buttons & button) == button;
        }

        /// <summary>
        /// True when every button in the given flags is up.
        /// </summary>
        public bool IsButtonUp(Buttons button)
        {
            return (buttons & button) == 0;
        }
    }
}
