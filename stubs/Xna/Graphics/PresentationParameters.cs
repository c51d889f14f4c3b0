// Stand-in for the XNA Framework 3.1 (the game's host): the back-buffer settings of a device.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Size and multisampling of the back buffer.
    /// </summary>
    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }

        public int BackBufferHeight { get; set; }

        public MultiSampleType MultiSampleType { get; set; }

        public int MultiSampleQuality { get; set; }
    }
}
