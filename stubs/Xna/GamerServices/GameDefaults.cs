// Stand-in for the XNA Framework 3.1 (the game's host): a gamer's game preferences.

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GameDefaults
    {
        internal GameDefaults()
        {
        }

        public bool InvertYAxis { get; }
    }
}
