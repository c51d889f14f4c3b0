// Stand-in for the XNA Framework 3.1 (the game's host): an avatar's body type.

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType
    {
        Female = 0,
        Male = 1,
    }
}
