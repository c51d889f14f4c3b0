// Stand-in for the XNA Framework 3.1 (the game's host): game components and the game's list of them.
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Anything that can be put in Game.Components.
    /// </summary>
    public interface IGameComponent
    {
        void Initialize();
    }

    /// <summary>
    /// A part of the game that is initialised with it and updated every frame, in the order the
    /// components were added.
    /// </summary>
    public class GameComponent : IGameComponent
    {
        public GameComponent(Game game)
        {
            Game = game;
        }

        public Game Game { get; private set; }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    /// <summary>
    /// The game's components in the order they were added; tells the game of each one added.
    /// </summary>
    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        readonly Game game;

        internal GameComponentCollection(Game owner)
        {
            game = owner;
        }

        protected override void InsertItem(int index, IGameComponent item)
        {
            base.InsertItem(index, item);
            game.OnComponentAdded(item);
        }
    }
}
