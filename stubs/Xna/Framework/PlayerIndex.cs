// Stand-in for the XNA Framework 3.1 (the game's host): the controller slots.
namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Controller slot; the values are the slot numbers 0 to 3.
    /// </summary>
    public enum PlayerIndex
    {
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3
    }
}
