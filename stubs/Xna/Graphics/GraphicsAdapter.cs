// Stand-in for the XNA Framework 3.1 (the game's host): the one display adapter.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The one adapter: a 1280x720 display, shader model 3.0, and every depth-stencil format matches.
    /// </summary>
    public class GraphicsAdapter
    {
        private static readonly GraphicsAdapter defaultAdapter = new GraphicsAdapter();

        private readonly DisplayMode currentDisplayMode = new DisplayMode(1280, 720, SurfaceFormat.Color);

        private GraphicsAdapter()
        {
        }

        public static GraphicsAdapter DefaultAdapter
        {
            get { return defaultAdapter; }
        }

        public DisplayMode CurrentDisplayMode
        {
            get { return currentDisplayMode; }
        }

        /// <summary>
        /// The current display mode only.
        /// </summary>
        public DisplayModeCollection SupportedDisplayModes
        {
            get { return new DisplayModeCollection(new DisplayMode[] { currentDisplayMode }); }
        }

        public GraphicsDeviceCapabilities GetCapabilities(DeviceType deviceType)
        {
            return new GraphicsDeviceCapabilities();
        }

        public bool CheckDepthStencilMatch(DeviceType deviceType, SurfaceFormat adapterFormat, SurfaceFormat renderTargetFormat, DepthFormat depthStencilFormat)
        {
            return true;
        }
    }
}
