using System;
using System.IO;
using Avatarmageddon;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix;
using ObdaRix.Screen;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Avatarmageddon.Tests
{
    /// <summary>
    /// Starts the real game the way Main does, on the XNA stand-in, with its storage in a folder of
    /// its own, and steps it frame by frame while a test plays gamepad one.
    /// </summary>
    public sealed class Play : IDisposable
    {
        public const float Frame = 1f / 60f;

        public readonly MyGameCore Game;
        public readonly string StorageRoot;
        private bool started;

        public Play(string storageRoot = null)
        {
            StorageRoot = storageRoot ?? Path.Combine(Path.GetTempPath(), "avatarmageddon-tests", Guid.NewGuid().ToString("N"));
            System.Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", StorageRoot);
            GraphicsDevice.PrintFrames = false;
            Guide.SimulateTrialMode = true;
            Guide.SimulateNoStorageDevice = false;
            Release();

            GameCoreParams gameCoreParams = new GameCoreParams();
            gameCoreParams.mouseVisible = true;
            Game = new MyGameCore(gameCoreParams, new GraphicsInfo());
            Game.IsFixedTimeStep = true;
            Game.TargetElapsedTime = TimeSpan.FromSeconds(Frame);
        }

        public string SaveFile
        {
            get { return Path.Combine(StorageRoot, "Avatarmageddon", "avatarmageddon.sav"); }
        }

        /// <summary>
        /// The engine keeps its managers in statics, so before this game's first frame they are
        /// still the last game's.
        /// </summary>
        public GameScreen Top
        {
            get { return started ? GameCore.ScreenManager.TopScreen : null; }
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Game.Tick();
            started = true;
        }

        public void Seconds(float seconds)
        {
            Step((int)Math.Ceiling(seconds / Frame));
        }

        /// <summary>
        /// Steps until the top screen is a T, at most the given seconds.
        /// </summary>
        public T Until<T>(float seconds = 10) where T : GameScreen
        {
            for (int i = 0; i < seconds / Frame && !(Top is T); i++)
                Step();
            Assert.IsType<T>(Top);
            return (T)Top;
        }

        /// <summary>
        /// Holds gamepad one in the given state for one frame, then lets go for one frame.
        /// </summary>
        public void Press(params Buttons[] buttons)
        {
            Hold(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
            Step();
            Release();
            Step();
        }

        public static void Hold(Vector2 leftStick, Vector2 rightStick, float leftTrigger, float rightTrigger, params Buttons[] buttons)
        {
            GamePad.SetState(PlayerIndex.One, new GamePadState(leftStick, rightStick, leftTrigger, rightTrigger, buttons));
        }

        public static void Release()
        {
            Hold(Vector2.Zero, Vector2.Zero, 0, 0);
        }

        /// <summary>
        /// From the start to the main menu: storage device, logo.
        /// </summary>
        public MainMenuScreen ToMainMenu()
        {
            return Until<MainMenuScreen>();
        }

        public void Dispose()
        {
            Release();
            Game.Dispose();
            Guide.SimulateTrialMode = true;
            Guide.SimulateNoStorageDevice = false;
            if (Directory.Exists(StorageRoot))
                Directory.Delete(StorageRoot, true);
        }
    }

    /// <summary>
    /// Collects the frames the game prints while it lives, also from a game run on another thread.
    /// </summary>
    public sealed class Frames : IDisposable
    {
        private readonly StringWriter text = new StringWriter();
        private readonly TextWriter writer;
        private readonly TextWriter console = Console.Out;

        public Frames()
        {
            writer = TextWriter.Synchronized(text);
            Console.SetOut(writer);
            GraphicsDevice.PrintFrames = true;
        }

        /// <summary>
        /// What was printed so far, read under the lock the writes take.
        /// </summary>
        public string All
        {
            get
            {
                lock (writer)
                    return text.ToString();
            }
        }

        /// <summary>
        /// The frame printed last: what the screen shows a quarter second after it changed.
        /// </summary>
        public string Last
        {
            get { return All.Substring(Math.Max(0, All.LastIndexOf("--- "))); }
        }

        public void Dispose()
        {
            GraphicsDevice.PrintFrames = false;
            Console.SetOut(console);
        }
    }
}
