// Stand-in for the XNA Framework 3.1 (the game's host): the icon a message box shows.

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Error = 1,
    }
}
