// Stand-in for the XNA Framework 3.1 (the game's host): an integer point.
namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A point with integer coordinates.
    /// </summary>
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
