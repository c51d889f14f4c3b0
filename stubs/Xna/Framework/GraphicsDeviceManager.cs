// Stand-in for the XNA Framework 3.1 (the game's host): the graphics settings and the device made from them.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The settings a device is created with, handed to PreparingDeviceSettings handlers.
    /// </summary>
    public class GraphicsDeviceInformation
    {
        public PresentationParameters PresentationParameters { get; set; }
    }

    /// <summary>
    /// Arguments of GraphicsDeviceManager.PreparingDeviceSettings.
    /// </summary>
    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        internal PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation graphicsDeviceInformation)
        {
            GraphicsDeviceInformation = graphicsDeviceInformation;
        }

        public GraphicsDeviceInformation GraphicsDeviceInformation { get; private set; }
    }

    /// <summary>
    /// Keeps the game's graphics settings and creates its GraphicsDevice from them.
    /// </summary>
    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 1280;
            PreferredBackBufferHeight = 720;
            SynchronizeWithVerticalRetrace = true;
            game.GraphicsDeviceManager = this;
        }

        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        public DepthFormat PreferredDepthStencilFormat { get; set; }

        public ShaderProfile MinimumPixelShaderProfile { get; set; }

        public ShaderProfile MinimumVertexShaderProfile { get; set; }

        public bool IsFullScreen { get; set; }

        public bool PreferMultiSampling { get; set; }

        public bool SynchronizeWithVerticalRetrace { get; set; }

        public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

        internal GraphicsDevice GraphicsDevice { get; private set; }

        /// <summary>
        /// Raises PreparingDeviceSettings with the presentation parameters made from the settings,
        /// then creates the device from them; a device that already exists keeps going with the
        /// new back-buffer size.
        /// </summary>
        public void ApplyChanges()
        {
            PresentationParameters presentationParameters = new PresentationParameters();
            presentationParameters.BackBufferWidth = PreferredBackBufferWidth;
            presentationParameters.BackBufferHeight = PreferredBackBufferHeight;

            GraphicsDeviceInformation information = new GraphicsDeviceInformation();
            information.PresentationParameters = presentationParameters;
            if (PreparingDeviceSettings != null)
                PreparingDeviceSettings(this, new PreparingDeviceSettingsEventArgs(information));

            if (GraphicsDevice == null)
            {
                GraphicsDevice = new GraphicsDevice(information.PresentationParameters);
            }
            else
            {
                GraphicsDevice.PresentationParameters.BackBufferWidth = information.PresentationParameters.BackBufferWidth;
                GraphicsDevice.PresentationParameters.BackBufferHeight = information.PresentationParameters.BackBufferHeight;
            }
        }
    }
}
