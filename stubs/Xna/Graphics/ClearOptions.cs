// Stand-in for the XNA Framework 3.1 (the game's host): which buffers a clear touches.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The buffers GraphicsDevice.Clear clears.
    /// </summary>
    [Flags]
    public enum ClearOptions
    {
        Target = 1,
        DepthBuffer = 2,
        Stencil = 4
    }
}
