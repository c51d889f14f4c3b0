using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Diagnostics;
using ObdaRix.Resource;
using ObdaRix.Fonts;
using ObdaRix.Helper;
using ObdaRix.Input;
using ObdaRix.Render;
using ObdaRix.Screen;
using ObdaRix.Sound;
using ObdaRix.View;
using ObdaRix.World;
using ObdaRix.Graphics;

namespace ObdaRix
{
    public class GraphicsInfo
    {
        public const int DEFAULT_SCREEN_WIDTH = 1280;
        public const int DEFAULT_SCREEN_HEIGHT = 720;

        public int screenWidth = DEFAULT_SCREEN_WIDTH;
        public int screenHeight = DEFAULT_SCREEN_HEIGHT;
        public bool fullScreen = true;
        /// <summary>
        /// Shader model 2.0 is the default for both vertex and pixel shaders.
        /// </summary>
        public ShaderProfile pixelShaderProfile = ShaderProfile.PS_2_0;
        public ShaderProfile vertexShaderProfile = ShaderProfile.VS_2_0;

        public GraphicsInfo() { }

        /// <summary>
        /// A field-by-field copy, so changing the copy leaves the source settings untouched.
        /// </summary>
        public GraphicsInfo(GraphicsInfo info)
        {
            this.screenWidth = info.screenWidth;
            this.screenHeight = info.screenHeight;
            this.fullScreen = info.fullScreen;
            this.pixelShaderProfile = info.pixelShaderProfile;
            this.vertexShaderProfile = info.vertexShaderProfile;
        }
    }

    public class GameCoreParams
    {
        public bool mouseVisible = false;
        public bool containMouse = false;
        public string actionPromptFontName = "fonts/prompts";
        public string actionPromptImagesLocation = "images/controls";
        /// <summary>
        /// Paths to the sound settings, wave bank and sound bank files, given relative to the
        /// working directory with their extensions included, unlike the content names above them.
        /// </summary>
        public string soundSettingsFile = @"Content/GameSound.xgs";
        public string soundWaveBankFile = @"Content/GameSound.xwb";
        public string soundSoundBankFile = @"Content/GameSound.xsb";
    }
}

namespace ObdaRix
{
	/// <summary>
	/// The main game helper obect, or glue, tying all other helper modules together.
	/// </summary>
	public class GameCore : Game
	{
		private const float MIN_TITLE_SAFE_EDGE = .05f; // percentage of screen allowed unsafe area around each edge
		
		private static GameCore game = null;
		private static GraphicsInfo graphicsInfo = null;
		private static GraphicsDeviceManager graphicsDeviceManager = null;
		private static GameCoreParams coreParams = null; // used at object initialization
		
		private static ResourcePreloader preloader = null; // preloads resource content
		private static PoolManager poolManager = null; // all main system pools
		private static FontManager fontManager = null; // manages access to all fonts
		private static Debugging debugging = null; // helper debugging module
		private static ActionPromptManager actionPromptManager = null; // toolbar display of key commands
		private static SoundManager soundManager = null; // sfx, effects, fx manager
		private static WorldManager worldManager = null; // global world manager (camera, etc)
		private static InputManager inputManager = null; // controls & input methods helper manager
		private static ScreenManager screenManager = null; // screens manager (@GameScreen@)
		private static RenderManager renderManager = null; // custom rendering system (deferred rendering, etc)
		private static ViewManager viewManager = null; // view manager
		private static PauseState pauseState = PauseState.InMenus; // default pause if in-game
		private static Random random = new Random();
		private static GameTime currentGameTime = new GameTime();
		private static Rectangle titleSafeArea;
		
		/// <summary>
		/// Gets the static game object.
		/// </summary>
		public static Game Game
		{
			get { return game;  }
		}
		
		/// <summary>
		/// Gets the debugging system object.
		/// </summary>
		public static Debugging Debugging
		{
			get { return debugging;  }	
		}
		
		/// <summary>
		/// Gets the resource preloader object.
		/// </summary>
		public static ResourcePreloader ResourcePreloader
		{
			get { return preloader; }
		}
		
		/// <summary>
		/// Gets the pool manager object.
		/// </summary>
		public static PoolManager PoolManager
		{
			get { return poolManager; }
		}
		
		/// <summary>
		/// Gets the font manager object.
		/// </summary>
		public static FontManager FontManager
		{
			get { return fontManager; }
		}
		
		/// <summary>
		/// Gets the graphic actio prompts toolbar object.
		/// </summary>
		public static ActionPromptManager ActionPromptManager
		{
			get { return actionPromptManager; }
		}
		
		/// <summary>
		/// Gets the sound system object.
		/// </summary>
		public static SoundManager SoundManager
		{
			get { return soundManager; }
		}
		
		/// <summary>
		/// Gets the global world manager (camera, collision system, etc).
		/// </summary>
		public static WorldManager WorldManager
		{
			get { return worldManager; }
		}
		
		/// <summary>
		/// Gets the global input manager (controls, input methods)
		/// </summary>
		public static InputManager InputManager
		{
			get { return inputManager; }
		}
		
		/// <summary>
		/// Gets the global screen manager (game play screens)
		/// </summary>
		public static ScreenManager ScreenManager
		{
			get { return screenManager; }
		}
		
		/// <summary>
		/// Gets the global custom rendering object (lighting, deferred rendering, etc).
		/// </summary>
		public static RenderManager RenderManager
		{
			get { return renderManager; }
		}
		
		/// <summary>
		/// Gets the global view manager (viewing camera).
		/// </summary>
		public static ViewManager ViewManager
		{
			get { return viewManager; }
		}
		
		/// <summary>
		/// Gets or sets the global game/view camera.
		/// </summary>
		public static Camera Camera
		{
			get { return viewManager.Camera1;  }
			set { viewManager.Camera1 = value; }
		}
		
		/// <summary>
		/// Gets the viewport used for game/view camera.
		/// </summary>
		public static Viewport Viewport
		{
			get { return viewManager.Camera1.Viewport; }
		}
		
		/// <summary>
		/// Gets the global random number generator.
		/// </summary>
		public static Random Random
		{
			get { return random; }
		}
		
		/// <summary>
		/// Gets the global game pause state (in menus, in game, in profile page, etc).
		/// </summary>
		public static PauseState PauseState
		{
			get { return pauseState; }
		}
		
		/// <summary>
		/// Gets the current @GameTime@ objct for the current frame.
		/// </summary>
		public static GameTime GameTime
		{
			get { return currentGameTime;  }
		}
		
		/// <summary>
		/// Gets or sets whether the game is in fullscreen mode.
		/// </summary>
		public static bool FullScreen
		{
			get { return graphicsDeviceManager.IsFullScreen; }
			set
			{
				GraphicsInfo gi = new GraphicsInfo(graphicsInfo);
				if (gi.fullScreen != value)
				{
					gi.fullScreen = value;
					game.ChangeGraphics(gi);
				}
			}
		}

		/// <summary>
		/// Gets the rectangle of screen area proportial to screen edge for safe drawing.
		/// </summary>
		/// <remarks>For older tvs.</remarks>
		public static Rectangle TitleSafeArea
		{
			get { return titleSafeArea; }
		}
		
		/// <summary>
		/// Gets the global game aspect ratio.
		/// </summary>
		public static float AspectRatio
		{
			get { return (float) game.Window.ClientBounds.Width / (float) game.Window.ClientBounds.Height; }
		}
		
		/// <summary>
		/// Framework method handling of GamerServices component (not often used)
		/// </summary>
		public static GamerServicesComponent GamerServices
		{
			get; private set;
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="_coreParams">object containing each XACT file</param>
		/// <param name="graphicsInfo">object holding initial camera aspect info</param>
		protected GameCore(GameCoreParams _coreParams, GraphicsInfo graphicsInfo)
		{
			// The static accessors all read this field, so it is set before anything else can
			// reach the game through them.
			game = this;
			
			coreParams = _coreParams;
			
			// Every Content.Load call, including the preloader and menu entries, resolves names
			// relative to this folder.
			Content.RootDirectory = "Content";
			
			graphicsDeviceManager = new GraphicsDeviceManager(this);
			// Vsync is on and the fixed time step is off, so Update and Draw run once per refresh
			// and gameTime carries the real elapsed time.
			graphicsDeviceManager.SynchronizeWithVerticalRetrace = true;
			IsFixedTimeStep = false;
			
			// This runs before Initialize, so the graphics device is configured before any manager
			// is created.
			ChangeGraphics(graphicsInfo);
		}
		
		/// <summary>
		/// Overriden framework initialization method.
		/// </summary>
		protected override void Initialize()
		{
			// The managers must exist before base.Initialize, because the base call initializes
			// every component that has been added by then.
			CreateSystems();
			
			base.Initialize();
			
			// This component is added after base.Initialize has already run, so it is initialized
			// by hand here.
			GamerServices = new GamerServicesComponent(this);
			Components.Add(GamerServices);
			GamerServices.Initialize();
			
			Mouse.WindowHandle = Window.Handle;
			IsMouseVisible = coreParams.mouseVisible;
			// This needs inputManager, so it only works after CreateSystems has run.
			inputManager.ContainMouse = coreParams.containMouse;
			
			// This reads the GraphicsDevice viewport, so it has to run after base.Initialize has
			// created the device.
			InitTitleSafeArea();
			InitObjectPools();
		}
		
		/// <summary>
		/// create each system manager
		/// </summary>
		protected virtual void CreateSystems()
		{
			// Components update and draw in the order they are added, so changing this order
			// changes which system sees each frame first.
			poolManager = new PoolManager();
			fontManager = new FontManager();
			
			inputManager = new InputManager();
			Components.Add(inputManager);
			
			screenManager = new ScreenManager();
			Components.Add(screenManager);
			
			worldManager = new WorldManager();
			Components.Add(worldManager);
			
			soundManager = new SoundManager
				(
				coreParams.soundSettingsFile, 
				coreParams.soundWaveBankFile, 
				coreParams.soundSoundBankFile
				);
			Components.Add(soundManager);
			
			viewManager = new ViewManager();
			Components.Add(viewManager);
			 
			renderManager = new RenderManager();
			Components.Add(renderManager);
			
			actionPromptManager = new ActionPromptManager(coreParams.actionPromptFontName, coreParams.actionPromptImagesLocation);
			Components.Add(actionPromptManager);
			
			debugging = new Debugging();
			Components.Add(debugging);
		}
		
		/// <summary>
		/// Overridable, each system that pools objects, should be created/loaded here.
		/// </summary>
		protected virtual void InitObjectPools()
		{
		}
		
		/// <summary>
		/// Image edge offsets to place most essential parts within safe tv boundaries.
		/// </summary>
		private void InitTitleSafeArea()
		{
			Viewport vp = Game.GraphicsDevice.Viewport;
			// The platform value is used only when its left inset is already more than 5% of the
			// width; otherwise a 5% margin is forced.
			if (vp.TitleSafeArea.X > vp.Width * MIN_TITLE_SAFE_EDGE)
			{
				titleSafeArea = vp.TitleSafeArea;
				return;
			}
			
			// The size is 90% of the viewport, so the margins are 5% on each side. For 1280x720
			// this gives (64, 36, 1152, 648).
			float percentSafe = .9f;
			titleSafeArea = new Rectangle
			(
				(int) (vp.Width  * MIN_TITLE_SAFE_EDGE),
				(int) (vp.Height * MIN_TITLE_SAFE_EDGE),
				(int) (vp.Width * percentSafe),
				(int) (vp.Height * percentSafe)
			);
		}
		
		/// <summary>
		/// framework load method, initializes resource preloader
		/// </summary>
		protected override void LoadContent()
		{
			base.LoadContent();
			
			// create a new object every game run
			// since we are on a console, there is no reason to optionally keep any
			// objects around
			preloader = new ResourcePreloader(Content);
			
			preloader.Initialize();
			
			// These are drawn explicitly in Draw, so they load their content explicitly here as
			// well.
			renderManager.LoadContent();
			screenManager.LoadContent();
			actionPromptManager.LoadContent();
			debugging.LoadContent();
		}
		
		/// <summary>
		/// framework update method
		/// </summary>
		/// <param name="gameTime">per frame timer</param>
		protected override void Update(GameTime gameTime)
		{
			// The pause state is updated first, so every component updated below sees this frame's
			// state.
			UpdatePauseState();
			
			currentGameTime = gameTime;

			poolManager.Update();

			// we want to load all non-essential sounds after loading more important
			// things, so wait until everything else has been loaded and the game
			// is stable and we should have time to slowly load everything elseo
			if (preloader.Complete == false)
			{
				// Only one resource loads per frame. When LoadNext returns false, the definitions
				// are cleared and Complete stops further calls.
				if (preloader.LoadNext() == false)
					preloader.ClearDefinitions();	
			}
			
			base.Update(gameTime);
		}
		
		/// <summary>
		/// Update the global screen state, triggering events
		/// </summary>
		private void UpdatePauseState()
		{
			// The state defaults to InGame. The guide overlay takes priority over the menu check.
			PauseState newState = PauseState.InGame;
			
			// if guide, system is paused
			if (Utils.IsGuideVisible())
			{
				newState = PauseState.InGuide;
			}
			// if not ingame, query screens, are we playing or in menu's
			else if (InGame() == false)
			{
				newState = PauseState.InMenus;
			}
			
			if (pauseState != newState)
			{
				// The event fires only when the state actually changes, not on every frame.
				pauseState = newState;
				
				// tell somebody we changed our pause state
				if (PauseStateChange != null)
					PauseStateChange(this, EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// querys whether game is taking input or not
		/// </summary>
		/// <returns></returns>
		private bool InGame()
		{
			GameScreen screen = ScreenManager.TopScreen; 
			// An inactive window counts as being in menus, even when a gameplay screen is on top.
			return (Game.IsActive && screen != null && screen.ScreenType == ScreenType.Gameplay);
		}
		
		/// <summary>
		/// Framework draw method. Has extra calls to different custom systems
		/// </summary>
		/// <param name="gameTime"></param>
		protected override void Draw(GameTime gameTime)
		{
			// The custom systems draw before base.Draw, so components that draw themselves appear
			// on top.
			renderManager.Draw(gameTime);
			screenManager.Draw(gameTime);
			
			actionPromptManager.Draw(gameTime);
			debugging.Draw(gameTime);
			
			base.Draw(gameTime);
		}
		
		/// <summary>
		/// Code for submitting our choice of graphics mode, resoution to framework, should
		/// be done atcreation, then scale camera if we dont use specified params
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		private bool ChangeGraphics(GraphicsInfo info)
		{
			// Every requested mode is forced to fullscreen, so the windowed branch below and a
			// FullScreen set to false never take effect.
			info.fullScreen = true; // no windowed mode for these games
			
			// Ensure that the default adapter, which the device is created on, supports the chosen
			// shader model.
			GraphicsDeviceCapabilities gdc = GraphicsAdapter.DefaultAdapter.GetCapabilities(DeviceType.Hardware);
			if (gdc.MaxPixelShaderProfile < info.pixelShaderProfile)
			{
				throw new NotSupportedException("This adapter does not support Shader Model (" + info.pixelShaderProfile + ")");
			}

			// The handler is attached again on every call, so repeated graphics changes stack
			// duplicate subscriptions.
			graphicsDeviceManager.PreparingDeviceSettings += 
				new EventHandler<PreparingDeviceSettingsEventArgs>(graphics_PreparingDeviceSettings);
			
			bool change = false;

			if (info.fullScreen == false)
			{
				if ((info.screenWidth <= GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width) &&
					(info.screenHeight <= GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height))
				{
					change = true;
				}
			}
			else
			{
				// Check if the specified mode is supported
				DisplayModeCollection modes = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes;
				foreach (DisplayMode mode in modes)
				{
					// In fullscreen, only an exact width and height match among the supported
					// modes is accepted.
					if ((mode.Width == info.screenWidth) && (mode.Height == info.screenHeight))
					{
						change = true;
					}
				}
			}
			
			if (change == true)
			{
				graphicsDeviceManager.PreferredBackBufferWidth = info.screenWidth;
				graphicsDeviceManager.PreferredBackBufferHeight = info.screenHeight;
				graphicsDeviceManager.IsFullScreen = info.fullScreen;
				graphicsDeviceManager.MinimumVertexShaderProfile = info.vertexShaderProfile;
				graphicsDeviceManager.MinimumPixelShaderProfile = info.pixelShaderProfile;
				
				graphicsDeviceManager.PreferMultiSampling = true;
				graphicsDeviceManager.PreferredDepthStencilFormat = SelectStencilMode();
				
				graphicsDeviceManager.ApplyChanges();
				
				// The stored info changes only when the mode is applied, so a rejected mode leaves
				// the previous settings in place.
				graphicsInfo = info;
				
				if (DisplayChange != null)
					DisplayChange(this, EventArgs.Empty);
				
				return true;
			}
			
			// An unsupported resolution is skipped quietly and the device keeps its defaults.
			return false;
		}
		
		/// <summary>
		/// Solid stencil buffer selection, for possbile deferred rendering later
		/// </summary>
		/// <returns></returns>
		private static DepthFormat SelectStencilMode()
		{
			GraphicsAdapter adapter = GraphicsAdapter.DefaultAdapter;
			SurfaceFormat format = adapter.CurrentDisplayMode.Format;

			// Formats are tried from richest to poorest, always with a stencil component. If none
			// match, startup fails.
			if (adapter.CheckDepthStencilMatch(DeviceType.Hardware, format, format, DepthFormat.Depth24Stencil8))
			{
				return DepthFormat.Depth24Stencil8;
			}
			else if (adapter.CheckDepthStencilMatch(DeviceType.Hardware, format, format, DepthFormat.Depth24Stencil8Single))
			{
				return DepthFormat.Depth24Stencil8Single;
			}
			else if (adapter.CheckDepthStencilMatch(DeviceType.Hardware, format, format, DepthFormat.Depth24Stencil4))
			{
				return DepthFormat.Depth24Stencil4;
			}
			else if (adapter.CheckDepthStencilMatch(DeviceType.Hardware, format, format, DepthFormat.Depth15Stencil1))
			{
				return DepthFormat.Depth15Stencil1;
			}
			else
			{
				throw new InvalidOperationException("Could Not Find Stencil Buffer for Default Adapter");
			}
		}

    	/// <summary>
    	/// Hoojahs aenti multisampling, looks like crap on a tv without!!
    	/// </summary>
    	/// <param name="sender"></param>
    	/// <param name="e"></param>
		private void graphics_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
		{
		    PresentationParameters pp = e.GraphicsDeviceInformation.PresentationParameters;
		    // This overrides the device settings to force 4x multisampling whenever
		    // PreferMultiSampling is on.
		    pp.MultiSampleQuality = 0;
		    pp.MultiSampleType = MultiSampleType.FourSamples;
		}

        /// <summary>
        /// Framework dependency, Exception handling hack for a crazy Microsoft 360 emulator error, intercepts exceptions
        /// of type DeviceNotResetException, ugh.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="coreParams">object containing the XACT file references</param>
        /// <param name="graphicsInfo">object containing graphics mode info</param>
		public static void Run<T>(GameCoreParams coreParams, GraphicsInfo graphicsInfo)
			where T : GameCore
		{
		    object[] constructorParams = new object[] { coreParams, graphicsInfo };
		    Type[] constructorTypes = new Type[]
									{
										coreParams.GetType(),
										graphicsInfo.GetType()
									};
 
		    // evil constructor used because our custom object must be 
			// created from this lib
		    System.Reflection.ConstructorInfo construct = typeof(T).GetConstructor(constructorTypes);
 
		    // With a debugger attached, exceptions are left to propagate so the debugger breaks
		    // where they occur.
		    if (Debugger.IsAttached)
		    {
		        using (T game = (T)(construct.Invoke(constructorParams)))
		        {
		            game.Run();
		        }
		    }
		    else
		    {
		        try
		        {
		            using (T game = (T)(construct.Invoke(constructorParams)))
		            {
		                game.Run();
		            }
		        }
		        catch (Exception e)
		        {
					// otherwise, our game dies!
		            using (ExceptionGame game = new ExceptionGame(e))
		            {
		                game.Run();
		            }
		        }
		    }
		}
		
		/// <summary>
		/// Event for global graphics mode causing change events
		/// </summary>
		public static EventHandler<EventArgs> DisplayChange = null;
		
		/// <summary>
		/// Event for chaning between menu and in game insance modes. very important
		/// for entering pause states, since @GameCore@ is highest level
		/// </summary>
		public static EventHandler<EventArgs> PauseStateChange = null;
	}
}
