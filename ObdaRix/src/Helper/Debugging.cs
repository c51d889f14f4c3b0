/*
 * Provides a game component, bound to the shared GameCore.Game, with entry points for drawing
 * debug text, screen-space lines and world-space lines. As written, IsDebugging returns false and
 * the update, load and draw methods have empty bodies, so callers can invoke them every frame with
 * no visible effect. The two nested structs pair a string with a screen position, and a line's two
 * endpoints with a color.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using ObdaRix.View;


namespace ObdaRix.Helper
{
    public class Debugging : GameComponent
    {
        #region Inner Classes
        /// <summary>
        /// Holds one piece of text with the screen position it is to be drawn at; the constructor
        /// sets both fields.
        /// </summary>
        struct DebugString
        {
            public string text;
            public Vector2 pos;
            public DebugString(string _text, Vector2 _pos) { text = _text; pos = _pos; }
        }

        /// <summary>
        /// Holds a screen-space segment as two Vector2 endpoints plus a color, unlike the Vector3
        /// points that DrawWorldLine takes.
        /// </summary>
        struct DebugLine
        {
            public Vector2 start, end;
            public Color color;

            public DebugLine(Vector2 _start, Vector2 _end, Color _color)
            {
                start = _start;
                end = _end;
                color = _color;
            }
        };
        #endregion

        #region Accessors and Variables
        // Is the game in debug mode? Turn it off in your game!
        public bool IsDebugging
        {
            // Returns a constant false, so any code that checks this flag before producing debug
            // output skips that output.
            get { return false; }
        }
        #endregion


        #region Constructor
        /// <summary>
        /// GameCore.Game must already exist when this component is constructed, because the base
        /// GameComponent is bound to it here.
        /// </summary>
        public Debugging()
            : base(GameCore.Game)
        {
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public override void Initialize()
        {
            base.Initialize();
        }
        #endregion

        #region Public Methods
        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void LoadContent()
        {
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void Draw(GameTime gameTime)
        {
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void DrawString(string text, Vector2 pos)
        {
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void DrawLine(Vector2 start, Vector2 end, Color color)
        {
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void DrawWorldLine(Vector3 start, Vector3 end, Color color)
        {
        }
        #endregion
    }
}
