// Stand-in for the XNA Framework 3.1 (the game's host): depth-stencil buffer formats.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Formats of the depth-stencil buffer.
    /// </summary>
    public enum DepthFormat
    {
        Depth24Stencil8,
        Depth24Stencil8Single,
        Depth24Stencil4,
        Depth15Stencil1
    }
}
