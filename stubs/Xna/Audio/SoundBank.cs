// Stand-in for the XNA Framework 3.1 (the game's host): an XACT sound bank, never read.

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// Takes the path of the sound bank file without reading it; every cue name exists.
    /// </summary>
    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        /// <summary>
        /// A new cue of that name, ready to play.
        /// </summary>
        public Cue GetCue(string name)
        {
            return new Cue(name);
        }
    }
}
