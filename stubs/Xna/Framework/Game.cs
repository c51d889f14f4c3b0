// Stand-in for the XNA Framework 3.1 (the game's host): the game loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The game: initialises itself and its components, then runs Update and Draw once a frame.
    /// Run paces frames at about 60 a second of real time until Exit; Tick runs one frame at once.
    /// </summary>
    public class Game : IDisposable
    {
        /// <summary>
        /// Frame length Run keeps to when IsFixedTimeStep is off (a 60 Hz display refresh).
        /// </summary>
        static readonly TimeSpan refreshInterval = TimeSpan.FromTicks(166667);

        readonly List<IGameComponent> notYetInitialized = new List<IGameComponent>();
        readonly Stopwatch clock = new Stopwatch();
        bool initialized;
        bool exitRequested;
        TimeSpan totalGameTime;
        TimeSpan lastTickTime;

        public Game()
        {
            Components = new GameComponentCollection(this);
            Services = new GameServiceContainer();
            Content = new ContentManager(Services);
            Window = new TerminalGameWindow();
            IsFixedTimeStep = true;
            TargetElapsedTime = TimeSpan.FromTicks(166667);
        }

        /// <summary>
        /// Total game time of the frame being updated or drawn.
        /// </summary>
        internal static TimeSpan CurrentTotalGameTime { get; private set; }

        public GameComponentCollection Components { get; private set; }

        public ContentManager Content { get; private set; }

        public GameWindow Window { get; private set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return GraphicsDeviceManager == null ? null : GraphicsDeviceManager.GraphicsDevice; }
        }

        /// <summary>
        /// The terminal always has the focus.
        /// </summary>
        public bool IsActive
        {
            get { return true; }
        }

        /// <summary>
        /// When true each frame covers exactly TargetElapsedTime, else the real time since the
        /// last frame.
        /// </summary>
        public bool IsFixedTimeStep { get; set; }

        public TimeSpan TargetElapsedTime { get; set; }

        public bool IsMouseVisible { get; set; }

        internal GraphicsDeviceManager GraphicsDeviceManager { get; set; }

        internal GameServiceContainer Services { get; private set; }

        /// <summary>
        /// Initialises the game if that has not happened yet, then runs frames until Exit is called.
        /// </summary>
        public void Run()
        {
            if (!initialized)
                InitializeGame();

            while (!exitRequested)
            {
                TimeSpan frameStart = clock.Elapsed;
                Tick();
                TimeSpan wait = frameStart + (IsFixedTimeStep ? TargetElapsedTime : refreshInterval) - clock.Elapsed;
                if (!exitRequested && wait > TimeSpan.Zero)
                    Thread.Sleep(wait);
            }
        }

        /// <summary>
        /// Runs one frame (Update, Draw, Present), initialising the game first if needed.
        /// </summary>
        public void Tick()
        {
            if (!initialized)
                InitializeGame();

            TimeSpan now = clock.Elapsed;
            TimeSpan elapsed = IsFixedTimeStep ? TargetElapsedTime : now - lastTickTime;
            lastTickTime = now;
            totalGameTime += elapsed;

            GameTime gameTime = new GameTime(totalGameTime, elapsed);
            CurrentTotalGameTime = totalGameTime;
            Update(gameTime);
            Draw(gameTime);

            GraphicsDevice device = GraphicsDevice;
            if (device != null)
                device.Present();
        }

        /// <summary>
        /// Ends Run's loop after the current frame.
        /// </summary>
        public void Exit()
        {
            exitRequested = true;
        }

        /// <summary>
        /// Initialises the components added so far, in order, then calls LoadContent.
        /// </summary>
        protected virtual void Initialize()
        {
            while (notYetInitialized.Count > 0)
            {
                IGameComponent component = notYetInitialized[0];
                notYetInitialized.RemoveAt(0);
                component.Initialize();
            }
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        /// <summary>
        /// Updates the components in the order they were added.
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {
            foreach (IGameComponent component in new List<IGameComponent>(Components))
            {
                GameComponent gameComponent = component as GameComponent;
                if (gameComponent != null)
                    gameComponent.Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// The stand-in's game holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// A component added before Initialize has finished waits for base.Initialize; one added
        /// later is initialised at once.
        /// </summary>
        internal void OnComponentAdded(IGameComponent component)
        {
            if (initialized)
                component.Initialize();
            else
                notYetInitialized.Add(component);
        }

        /// <summary>
        /// Creates the device if ApplyChanges has not, then runs Initialize and starts the clock.
        /// </summary>
        void InitializeGame()
        {
            if (GraphicsDeviceManager != null && GraphicsDeviceManager.GraphicsDevice == null)
                GraphicsDeviceManager.ApplyChanges();

            Initialize();
            initialized = true;
            clock.Start();
            lastTickTime = clock.Elapsed;
        }
    }

    /// <summary>
    /// The provider handed to the game's ContentManager; the stand-in's content needs no services.
    /// </summary>
    internal class GameServiceContainer : IServiceProvider
    {
        public object GetService(Type serviceType)
        {
            return null;
        }
    }
}
