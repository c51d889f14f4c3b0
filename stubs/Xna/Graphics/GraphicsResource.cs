// Stand-in for the XNA Framework 3.1 (the game's host): the base of every device resource.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Base of textures, buffers, effects and the other objects a device owns.
    /// </summary>
    public abstract class GraphicsResource : IDisposable
    {
        /// <summary>
        /// Nothing to release: the stand-in holds no device memory.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
