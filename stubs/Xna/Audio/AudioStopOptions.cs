// Stand-in for the XNA Framework 3.1 (the game's host): how a cue stops.

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// Both stop a cue at once here, as no sound plays out.
    /// </summary>
    public enum AudioStopOptions
    {
        AsAuthored = 0,
        Immediate = 1,
    }
}
