// Stand-in for the XNA Framework 3.1 (the game's host): how a buffer is used.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Usage flags of vertex and index buffers.
    /// </summary>
    [Flags]
    public enum BufferUsage
    {
        None = 0,
        WriteOnly = 8,
        Points = 64
    }
}
