// Stand-in for the XNA Framework 3.1 (the game's host): the gamer services component, which does nothing.

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
