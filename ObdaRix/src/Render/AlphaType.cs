/*
 * Enumerates two alpha modes for rendering: additive and blend.
 */
namespace ObdaRix.Render
{
    public enum AlphaType
    {
        Additive,
        Blend
    }
}
