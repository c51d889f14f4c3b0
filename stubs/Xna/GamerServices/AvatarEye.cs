// Stand-in for the XNA Framework 3.1 (the game's host): the look of an avatar's eyes.

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarEye
    {
        Neutral = 0,
        Angry = 1,
    }
}
