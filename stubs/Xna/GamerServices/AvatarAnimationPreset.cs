// Stand-in for the XNA Framework 3.1 (the game's host): the built-in avatar animations.

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The game picks presets by number only (0 to 3 for its idles), so no value is named here.
    /// </summary>
    public enum AvatarAnimationPreset
    {
    }
}
