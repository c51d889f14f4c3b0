/*
 * Holds screens as a stack, where the last entry is the top. Additions and removals go into queues
 * that are applied at the start of each Update. Update walks from the top down, handing each
 * screen a state derived from the screens above it. Only screens left VisibleAndActive receive
 * HandleInput. Draw walks from the bottom up. The manager also tracks a Gameplay-type screen. When
 * a controller disconnects, it pushes a screen built by a delegate.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Diagnostics;
using ObdaRix.Screen;
using System;

namespace ObdaRix.Screen
{
    public class ScreenManager : GameComponent
    {
        /// <summary>
        /// Factory set through SetDelegateCreateDisconnectScreen; while it is null, a disconnect
        /// adds nothing.
        /// </summary>
        public delegate GameScreen DelegateCreateDisconnectScreen();

        /// <summary>
        /// Set to the last Gameplay screen added, and recomputed as the topmost Gameplay screen
        /// whenever screens are destroyed.
        /// </summary>
        GameScreen gameplayScreen = null;

        DelegateCreateDisconnectScreen CreateDisconnectScreen = null;

        /// <summary>
        /// screens runs bottom to top; screensToAdd and screensToDestroy hold pending changes until
        /// the next Update applies them.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToAdd = new List<GameScreen>();
        List<GameScreen> screensToDestroy = new List<GameScreen>();

        SpriteBatch spriteBatch;

        /// <summary>
        /// A screen passed to AddScreen does not become TopScreen until the next Update moves it
        /// into screens.
        /// </summary>
        public GameScreen TopScreen
        {
            get 
            { 
                if (screens.Count > 0)
                    return screens[screens.Count - 1];
                return null;
            }
        }

        public GameScreen GameplayScreen
        {
            get { return gameplayScreen; }
        }

        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        /********** METHODS **********/

        public ScreenManager()
            : base(GameCore.Game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            // Subscribing here requires GameCore.InputManager to exist by the time this component
            // initializes.
            GameCore.InputManager.ControllerDisconnected += OnControllerDisconnected;
        }

        /// <summary>
        /// Only screens already in the list load here; queued screens load when UpdateScreensToAdd
        /// moves them in.
        /// </summary>
        public void LoadContent()
        {
            spriteBatch = new SpriteBatch(GameCore.Game.GraphicsDevice);

            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        public void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // While the pause state is InGuide, the whole update is skipped, including pending
            // additions and removals.
            if (GameCore.PauseState == PauseState.InGuide)
                return;

            // Pending changes are applied before the walk. DestroyScreen calls made inside the
            // walk below only queue, so the list is never changed while it is being iterated.
            UpdateScreensToDestroy();
            UpdateScreensToAdd();

            // The state handed to the top screen depends on whether the game window is active.
            ScreenState screenState = Game.IsActive ? ScreenState.VisibleAndActive : ScreenState.VisibleAndInactive;

            // Example: with [Gameplay, transparent Pause], Pause receives VisibleAndActive and
            // gets input. Gameplay then receives VisibleAndInactive and gets none. If Pause were
            // opaque, Gameplay would receive Hidden.
            for (int i = screens.Count - 1; i >= 0; --i)
            {
                GameScreen screen = screens[i];

                screen.Update(gameTime, screenState);

                // A screen that flagged itself is queued for removal next Update, gets no input,
                // and leaves screenState unchanged, so the screen below gets the same state it
                // did.
                if (screen.ReadyToDestroy)
                {
                    DestroyScreen(screen);
                    continue;
                }

                if (screen.ScreenState == ScreenState.VisibleAndActive)
                    screen.HandleInput();

                // The next state is chosen from the state this screen holds after its own Update,
                // not from the value passed in.
                if (screen.ScreenState == ScreenState.Hidden)
                    screenState = ScreenState.Hidden;
                else if (screen.ScreenAlphaType == ScreenAlphaType.Transparent)
                    screenState = ScreenState.VisibleAndInactive;
                else
                    screenState = ScreenState.Hidden;
            }

            TraceScreens();
        }

        /// <summary>
        /// Calls compile away unless TRACE_SCREENS is defined; when present it lists screen type
        /// names 25 pixels apart starting at (50, 200).
        /// </summary>
        [Conditional("TRACE_SCREENS")]
        void TraceScreens()
        {
            Vector2 pos = new Vector2(50, 200);
            for (int i=0; i < screens.Count; ++i)
            {
                GameCore.Debugging.DrawString(screens[i].GetType().ToString(), pos);
                pos.Y += 25;
            }
        }

        private void OnControllerDisconnected(object sender, EventArgs e)
        {
            // Only the current top is checked, so a disconnect screen that is still queued is not
            // yet seen here.
            if (TopScreen == null || TopScreen.ScreenType != ScreenType.Disconnect)
            {
                if (CreateDisconnectScreen != null)
                {
                    GameScreen screen = CreateDisconnectScreen();
                    AddScreen(screen);
                }
            }
        }

        private void UpdateScreensToAdd()
        {
            if (screensToAdd.Count > 0)
            {
                for (int i = 0; i < screensToAdd.Count; ++i)
                {
                    GameScreen screen = screensToAdd[i];

                    screens.Add(screen);

                    // If several Gameplay screens arrive together, the last one in the queue wins.
                    if (screen.ScreenType == ScreenType.Gameplay)
                        gameplayScreen = screen;

                    // Each screen is appended before Initialize and LoadContent run, in queue
                    // order.
                    screen.Initialize();
                    screen.LoadContent();
                }

                screensToAdd.Clear();
            }
        }

        private void UpdateScreensToDestroy()
        {
            if (screensToDestroy.Count > 0)
            {
                for (int i = 0; i < screensToDestroy.Count; ++i)
                {
                    GameScreen screen = screensToDestroy[i];

                    screens.Remove(screen);

                    screen.UnloadContent();
                    screen.Destroy();
                }

                // Recomputed because a destroyed screen may have been the gameplay screen.
                SetGameplayScreen();

                screensToDestroy.Clear();
            }
        }

        private void SetGameplayScreen()
        {
            gameplayScreen = null;

            // The loop stops at the first Gameplay screen found from the top.
            for (int i = screens.Count - 1; i >= 0 && gameplayScreen == null; --i)
            {
                if (screens[i].ScreenType == ScreenType.Gameplay)
                {
                    gameplayScreen = screens[i];
                }
            }
        }

        /// <summary>
        /// Bottom-to-top order makes upper screens draw over lower ones; each visible screen gets
        /// its own Begin/End pair with alpha blending and deferred sorting.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                screen.Draw(gameTime);
                SpriteBatch.End();
            }
        }

        /// <summary>
        /// Only the pending queue is checked for duplicates, not screens already in the list.
        /// </summary>
        public void AddScreen(GameScreen screen)
        {
            if (!screensToAdd.Contains(screen))
                screensToAdd.Add(screen);
        }

        /// <summary>
        /// ReadyToDestroy is set at once, though the screen stays in the list until the next
        /// Update; repeat calls are ignored.
        /// </summary>
        public void DestroyScreen(GameScreen screen)
        {
            if (!screensToDestroy.Contains(screen))
            {
                screen.ReadyToDestroy = true;
                screensToDestroy.Add(screen);
            }
        }

        /// <summary>
        /// The bound Count - 2 spares the last screen; with zero or one screen nothing is queued.
        /// </summary>
        public void DestroyAllButTopScreen()
        {
            for (int i = 0; i <= screens.Count - 2; ++i)
            {
                DestroyScreen(screens[i]);
            }
        }

        public void DestroyAllScreens()
        {
            // Enumerating screens directly works because DestroyScreen only adds to
            // screensToDestroy.
            foreach (GameScreen screen in screens)
            {
                DestroyScreen(screen);
            }
        }

        public void SetDelegateCreateDisconnectScreen(DelegateCreateDisconnectScreen _delegate)
        {
            CreateDisconnectScreen = _delegate;
        }
    }
}
