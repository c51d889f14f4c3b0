// Stand-in for the XNA Framework 3.1 (the game's host): the bones of an avatar's skeleton.

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// A bone's value is its index in the avatar's bone transforms.
    /// </summary>
    public enum AvatarBone
    {
        Root = 0,
    }
}
