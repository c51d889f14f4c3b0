using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.World;

namespace ObdaRix.Screen
{
    /// <summary>
    /// A screen is a single layer that has update and draw logic, and which
    /// can be combined with other layers to build up a complex menu system.
    /// For instance the main menu, the options menu, the "are you sure you
    /// want to quit" message box, and the main game itself are all implemented
    /// as screens.
    /// </summary>
    public abstract class GameScreen
    {
        #region Parameters

        /// <summary>
        /// Changed by Update from the state the manager passes in, or by derived screens through
        /// the protected setter.
        /// </summary>
        protected ScreenState screenState;

        /// <summary>
        /// Encapsulate the screen type to be friendly towards the screen manager.
        /// </summary>
        private ScreenType screenType;

        /// <summary>
        /// The alpha type of the screen which will be useful when drawing the menu alphas.
        /// </summary>
        private ScreenAlphaType screenAlphaType;

        #endregion

        #region Properties and Accessors

        /// <summary>
        /// Get the screen's state so that the ScreenManager can choose the correct update and draw mechanisms.
        /// </summary>
        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }


        #region Accessors


        /// <summary>
        /// Accessor for the screen type.
        /// </summary>
        public ScreenType ScreenType
        {
            get { return screenType; }
        }

        /// <summary>
        /// Encapsulate the used screen alpha type.
        /// </summary>
        public ScreenAlphaType ScreenAlphaType
        {
            get { return screenAlphaType; }
        }

        /// <summary>
        /// Checks whether this screen is serving as the active
        /// screen for the game.
        /// </summary>
        public bool IsActive
        {
            get 
            { 
                // Only VisibleAndActive counts; any other visible state is not active.
                return screenState == ScreenState.VisibleAndActive; 
            }
        }

        /// <summary>
        /// Check if the screen has finished its transition and is ready to destroy.
        /// </summary>
        public bool ReadyToDestroy { get; set; }

        #endregion

        #endregion


        #region Constructor

        /// <summary>
        /// Default implementation of the screen constructor - redirect to screen type constructor.
        /// </summary>
        public GameScreen() : this(ScreenType.General, ScreenAlphaType.Opaque)
        {
        }

        /// <summary>
        /// Allows derived classes to customize the alpha type.
        /// </summary>
        /// <param name="_screenAlphaType"></param>
        public GameScreen(ScreenAlphaType _screenAlphaType) : this(ScreenType.General, _screenAlphaType)
        {
        }
        
        /// <summary>
        /// Main constructor allows partial customization of important screen options.
        /// </summary>
        public GameScreen(ScreenType _screenType, ScreenAlphaType _screenAlphaType)
        {
            // Type and alpha type are fixed here. The shorter constructors default to General and
            // Opaque.
            screenType = _screenType;
            screenAlphaType = _screenAlphaType;
            // Starts false. It is public to set, so the screen or the manager can mark the end of
            // the transition.
            ReadyToDestroy = false;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Initialize any non-content related objects. Also good for loading any content that
        /// the content manager doesn't cache.
        /// </summary>
        public virtual void Initialize() { }

        /// <summary>
        /// Load up any graphics related resources. This method is called in the ScreenManager.LoadContent.
        /// </summary>
        public virtual void LoadContent() { }

        /// <summary>
        /// Removes any manually loaded resources. This method is called in the ScreenManager.UnloadContent.
        /// </summary>
        public virtual void UnloadContent() { }

        /// <summary>
        /// A method that can be called when updating that indicates an Activate call.
        /// </summary>
        public virtual void OnActivate() { }

        /// <summary>
        /// A method that is called after the screen has been completely removed from the
        /// screen stack, and may be shutting down. Useful for popping open/completed windows.
        /// </summary>
        public virtual void OnDestroy() { }

        /// <summary>
        /// This method is called every frame, and is where we want to update logic for the
        /// screen including animation, effects, and any external saving or loading.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="bestAvailableState"></param>
        public virtual void Update(GameTime gameTime, ScreenState bestAvailableState)
        {
            // The old state is kept so that OnActivate fires once, on the frame the screen becomes
            // VisibleAndActive, and not on every frame it stays active. Overrides must call this
            // base method to keep the state current.
            ScreenState oldState = screenState;
            screenState = bestAvailableState;

            // Implementation of Activation
            if (screenState == ScreenState.VisibleAndActive && oldState != ScreenState.VisibleAndActive)
                OnActivate();
        }

        /// <summary>
        /// Use to handle any generic input that is always accepted, regardless of whether the screen is active or not.
        /// </summary>
        public virtual void HandleInput() { }

        /// <summary>
        /// This method is called every frame, and is where game entities are responsible to render themselves.
        /// </summary>
        /// <param name="gameTime"></param>
        public virtual void Draw(GameTime gameTime) { }


        /// <summary>
        /// Encapsulation of this manager's destroy mechanism - exits the screen and cleans up key components.
        /// </summary>
        public void ExitScreen()
        {
            // Removal goes through the screen manager, which calls Destroy. Destroy clears this
            // screen's action prompts before OnDestroy runs.
            GameCore.ScreenManager.DestroyScreen(this);
        }


        /// <summary>
        /// Encapsulation of this screen's destroying mechanism - called by the Screen Manager.
        /// </summary>
        internal void Destroy()
        {
            // Clear all prompts locally attached to this screen.
            GameCore.ActionPromptManager.ClearAllPrompts(this);

            // Call this overriden method if any derived screen needs it.
            this.OnDestroy();
        }


        #endregion
    }
}
