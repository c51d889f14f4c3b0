// Stand-in for the XNA Framework 3.1 (the game's host): an XACT wave bank, never read.

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// Takes the path of the wave bank file without reading it.
    /// </summary>
    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }
    }
}
