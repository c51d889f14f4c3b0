/*
 * Enumerates four screen categories: gameplay, menu, disconnect and general.
 */
namespace ObdaRix.Screen
{
    public enum ScreenType
    {
        Gameplay,
        Menu,
        Disconnect,
        General
    }
}
