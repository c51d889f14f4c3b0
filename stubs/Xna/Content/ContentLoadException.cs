// Stand-in for the XNA Framework 3.1 (the game's host): the error for an asset that cannot be loaded.
using System;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>
    /// Thrown by ContentManager.Load when an asset is missing.
    /// </summary>
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }
    }
}
