// Stand-in for the XNA Framework 3.1 (the game's host): the kind of device.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The kind of graphics device.
    /// </summary>
    public enum DeviceType
    {
        Hardware = 1
    }
}
