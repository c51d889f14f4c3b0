/*
 * Enumerates three pause contexts: in game, in menus and in guide.
 */
namespace ObdaRix
{
    public enum PauseState
    {
        InGame,
        InMenus,
        InGuide
    }
}
