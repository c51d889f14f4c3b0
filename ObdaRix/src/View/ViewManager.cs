/*
 * Keeps cameras keyed by string ids, four of which are exposed as properties, and updates every
 * stored camera once per game update. Setting a camera through SetCamera or a CameraN property
 * stores it in the dictionary and rebuilds the Cameras array as a snapshot of the dictionary's
 * values. The constructor installs a full-screen FPCamera as Camera1.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;


namespace ObdaRix.View
{
    /// <summary>
    /// The view manager will update camera objects.
    /// </summary>
    public class ViewManager : GameComponent
    {
        #region Constants
        // Identification constants.
        private const string CAMERA1 = "camera1";
        private const string CAMERA2 = "camera2";
        private const string CAMERA3 = "camera3";
        private const string CAMERA4 = "camera4";
        #endregion

        #region Member Variables
        // Camera objects.
        private Dictionary<string, Camera> cameras = new Dictionary<string, Camera>();
        private Camera[] cameraArray;
        #endregion
        #region Public Properties
        public Camera Camera1
        {
            get { return cameras[CAMERA1]; }
            set { SetCamera(CAMERA1, value); }
        }
        public Camera Camera2
        {
            // Camera2 through Camera4 have no entry until they are assigned, so reading one first
            // throws KeyNotFoundException, whereas GetCamera returns null for a missing id.
            get { return cameras[CAMERA2]; }
            set { SetCamera(CAMERA2, value); }
        }
        public Camera Camera3
        {
            get { return cameras[CAMERA3]; }
            set { SetCamera(CAMERA3, value); }
        }
        public Camera Camera4
        {
            get { return cameras[CAMERA4]; }
            set { SetCamera(CAMERA4, value); }
        }
        public Camera[] Cameras
        {
            get { return cameraArray; }
        }
        #endregion
        #region Constructor

        public ViewManager()
            : base(GameCore.Game)
        {
            Camera1 = new FPCamera(Camera.ViewportLocation.FullScreen);
        }

        #endregion
        #region Methods start here
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            
            // This includes cameras stored under ids other than the four constants.
            foreach (Camera camera in cameras.Values)
                camera.Update(gameTime);
        }
        
        public void SetCamera(string id, Camera camera)
        {
            // Assigning to an existing id replaces that camera, and a new id adds an entry.
            cameras[id] = camera;

            // The array is rebuilt on every set, in the dictionary's enumeration order, so an
            // array obtained from Cameras before a later set keeps the older contents.
            cameraArray = new Camera[cameras.Values.Count];
            cameras.Values.CopyTo(cameraArray, 0);
        }

        public Camera GetCamera(string id)
        {
            if (cameras.ContainsKey(id) == false)
                return null;

            return cameras[id];
        }
        #endregion
    }
}
