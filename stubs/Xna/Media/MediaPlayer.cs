// Stand-in for the XNA Framework 3.1 (the game's host): the media player; the game uses none of it, the type only gives the namespace a member.

namespace Microsoft.Xna.Framework.Media
{
    public static class MediaPlayer
    {
    }
}
