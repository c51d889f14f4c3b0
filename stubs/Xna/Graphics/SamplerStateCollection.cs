// Stand-in for the XNA Framework 3.1 (the game's host): the device's sampler states.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The sampler states of the device's 16 texture stages.
    /// </summary>
    public class SamplerStateCollection
    {
        private readonly SamplerState[] states = new SamplerState[16];

        internal SamplerStateCollection()
        {
            for (int i = 0; i < states.Length; i++)
                states[i] = new SamplerState();
        }

        public SamplerState this[int index]
        {
            get { return states[index]; }
        }
    }
}
