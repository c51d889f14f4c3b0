/*
 * Enumerates fourteen avatar animation names: four idles, movement moves and action moves.
 */
namespace ObdaRix.Render
{
    public enum AvatarAnimationName
    {
        Idle1,
        Idle2,
        Idle3,
        Idle4,
        Walk,
        Run,
        RunBackward,
        StrafeLeft,
        StrafeRight,
        Kick,
        Punch,
        Faint,
        Aim,
        Repair,
    }
}
