// Stand-in for the XNA Framework 3.1 (the game's host): shader models; the order of the values is the order of the models.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Shader models. Pixel profiles are ordered from lower to higher models, so they compare with &lt; and &gt;.
    /// </summary>
    public enum ShaderProfile
    {
        PS_2_0 = 4,
        PS_3_0 = 8,
        VS_2_0 = 11
    }
}
