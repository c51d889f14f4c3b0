/*
 * Enumerates three screen states: visible and active, visible and inactive, hidden.
 */
namespace ObdaRix.Screen
{
    public enum ScreenState
    {
        VisibleAndActive,
        VisibleAndInactive,
        Hidden,
    }
}
