// Stand-in for the XNA Framework 3.1 (the game's host): the display modes an adapter supports.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The display modes of an adapter.
    /// </summary>
    public class DisplayModeCollection : IEnumerable<DisplayMode>
    {
        private readonly DisplayMode[] modes;

        internal DisplayModeCollection(DisplayMode[] modes)
        {
            this.modes = modes;
        }

        public IEnumerator<DisplayMode> GetEnumerator()
        {
            return ((IEnumerable<DisplayMode>)modes).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
