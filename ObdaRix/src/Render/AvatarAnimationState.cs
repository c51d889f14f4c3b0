/*
 * Enumerates four animation phases, from blending in to finished.
 */
namespace ObdaRix.Render
{
    public enum AvatarAnimationState
    {
        BlendingIn,
        Playing,
        BlendingOut,
        Finished
    }
}
