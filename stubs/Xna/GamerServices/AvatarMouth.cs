// Stand-in for the XNA Framework 3.1 (the game's host): the look of an avatar's mouth.

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarMouth
    {
        Neutral = 0,
        Angry = 1,
    }
}
