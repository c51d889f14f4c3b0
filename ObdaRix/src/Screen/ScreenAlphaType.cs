/*
 * Enumerates two screen alpha modes: opaque and transparent.
 */
namespace ObdaRix.Screen
{
    public enum ScreenAlphaType
    {
        Opaque,
        Transparent
    }
}
