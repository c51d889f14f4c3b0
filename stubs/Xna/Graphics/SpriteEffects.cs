// Stand-in for the XNA Framework 3.1 (the game's host): sprite mirroring.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Mirroring of a drawn sprite.
    /// </summary>
    [Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1
    }
}
