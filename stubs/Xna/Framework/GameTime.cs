// Stand-in for the XNA Framework 3.1 (the game's host): the frame timing handed to Update and Draw.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Game time of one frame: the total since the game started and the time this frame covers.
    /// </summary>
    public class GameTime
    {
        public GameTime()
        {
        }

        internal GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get; private set; }

        public TimeSpan ElapsedGameTime { get; private set; }
    }
}
