// Stand-in for the XNA Framework 3.1 (the game's host): how one volume holds another.
namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Result of a Contains test.
    /// </summary>
    public enum ContainmentType
    {
        Disjoint = 0,
        Contains = 1,
        Intersects = 2
    }
}
