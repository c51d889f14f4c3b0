// Stand-in for the XNA Framework 3.1 (the game's host): the gamers signed in, by player; always empty.

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamerCollection
    {
        internal SignedInGamerCollection()
        {
        }

        /// <summary>
        /// Null for every player: no one is signed in.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }
}
