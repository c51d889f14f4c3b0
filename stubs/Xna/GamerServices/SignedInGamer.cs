// Stand-in for the XNA Framework 3.1 (the game's host): a signed-in gamer; none exists here.

namespace Microsoft.Xna.Framework.GamerServices
{
    public sealed class SignedInGamer : Gamer
    {
        internal SignedInGamer()
        {
        }

        public AvatarDescription Avatar { get; }

        public GameDefaults GameDefaults { get; }
    }
}
