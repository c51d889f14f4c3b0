// Stand-in for the XNA Framework 3.1 (the game's host): a gamer profile; no one ever signs in.

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        internal Gamer()
        {
        }

        /// <summary>
        /// The gamers signed in on this machine: none.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; }
    }
}
