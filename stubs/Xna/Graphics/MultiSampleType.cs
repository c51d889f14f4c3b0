// Stand-in for the XNA Framework 3.1 (the game's host): multisampling levels.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Number of samples per pixel.
    /// </summary>
    public enum MultiSampleType
    {
        FourSamples = 4
    }
}
