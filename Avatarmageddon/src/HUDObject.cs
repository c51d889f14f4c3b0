using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace Avatarmageddon
{
    /// <summary>
    /// Object that belongs to the HUD.
    /// </summary>
    public class HUDObject
    {
        #region Fields
        // parent HUD
        private HUD hud;

        // Z-depth of object
        private float z;

        // object name
        private string name;
        #endregion

        #region Properties
        /// <summary>
        /// Returns name of HUD object.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Returns flag if ready to be removed from the HUD.
        /// </summary>
        public virtual bool ReadyToDestroy
        {
            // Base objects never ask to be removed; subclasses override this to leave the HUD.
            get { return false; }
        }

        /// <summary>
        /// Returns reference to HUD.
        /// </summary>
        protected HUD HUD
        {
            get { return hud; }
        }
        #endregion

        #region Constructor, Reset, Load Content and Update
        /// <summary>
        /// Creates an HUD object.
        /// </summary>
        /// <param name="_hud">Parent HUD.</param>
        /// <param name="zDepth">Z-depth of HUD object.</param>
        /// <param name="_name">Name of HUD object.</param>
        public HUDObject(HUD _hud, float zDepth, string _name)
        {
            hud = _hud;
            // Depth is held within 0 to 1, so out-of-range values sort at the ends rather than
            // beyond them.
            z = MathHelper.Clamp(zDepth, 0, 1);
            name = _name;
        }

        /// <summary>
        /// Prepare for re-insertion into object pool.
        /// </summary>
        public virtual void Reset()
        {
        }

        /// <summary>
        /// Load all game content.
        /// </summary>
        /// <param name="content">Content manager.</param>
        public virtual void LoadContent(ContentManager content)
        {
        }

        /// <summary>
        /// Updates all the UI elements
        /// </summary>
        public virtual void Update()
        {
        }

        /// <summary>
        /// Compares two HUD objects' z depths. Pass in delegate to the list Sort function.
        /// </summary>
        /// <param name="a">First HUD object.</param>
        /// <param name="b">Second HUD object.</param>
        /// <returns>-1 = a &lt; b, 1 = a &gt; b, 0 = a == b</returns>
        public static int CompareByZ(HUDObject a, HUDObject b)
        {
            // Ascending by z, so objects with lower depth come first in a sorted list; equal
            // depths return 0, and List.Sort does not keep their order stable.
            if (a.z < b.z) return -1;
            else if (a.z > b.z) return 1;
            else return 0;
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws all the UI elements.
        /// </summary>
        /// <param name="camera">Camera to draw HUD from.</param>
        public virtual void Draw(Camera camera)
        {
        }
        #endregion
    }
}
