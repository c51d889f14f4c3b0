// Stand-in for the XNA Framework 3.1 (the game's host): a user clip plane of the device.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A user clip plane; keeps its plane and whether it is on.
    /// </summary>
    public class ClipPlane
    {
        internal ClipPlane()
        {
        }

        public Plane Plane { get; set; }

        public bool IsEnabled { get; set; }
    }
}
