/*
 * The game's entry point and root object. Main fills in the engine's startup parameters and runs
 * this class. The class then adds LevelManager and GameManager as game components, sets the object
 * pool sizes, plugs its own factories for the disconnect screen and the local player into the
 * engine's managers, and adds the storage-device screen as the launch screen. The two managers sit
 * in static fields, so screens such as LevelOverScreen reach them through MyGameCore.GameManager
 * without holding a reference.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Render;
using ObdaRix.Screen;
using ObdaRix.World;

namespace Avatarmageddon
{
    public class MyGameCore : ObdaRix.GameCore
    {
        /// <summary>
        /// Assigned only in CreateSystems, so both static accessors return null until then.
        /// </summary>
        private static LevelManager levelManager;
        private static GameManager gameManager;

        /// <summary>
        /// Level manager.
        /// </summary>
        public static LevelManager LevelManager
        {
            get { return levelManager; }
        }

        /// <summary>
        /// Game manager.
        /// </summary>
        public static GameManager GameManager
        {
            get { return gameManager; }
        }

        public MyGameCore(ObdaRix.GameCoreParams gameCoreParams, ObdaRix.GraphicsInfo graphicsInfo) : base(gameCoreParams, graphicsInfo)
        {
            Window.Title = "Avatarmageddon";
        }

        protected override void Initialize()
        {
            base.Initialize();

            // set background to black
            RenderManager.BackgroundColor = Color.Black;

            // set custom methods
            ScreenManager.SetDelegateCreateDisconnectScreen(CreateDisconnectScreen);
            // Once registered, local players come from CreateLocalPlayer, which reads GameManager.
            // GameManager has to be created in CreateSystems before any player is made.
            WorldManager.SetDelegateCreateLocalPlayer(CreateLocalPlayer);

            // add launch screen
            ScreenManager.AddScreen(new GetStorageDeviceScreen());
        }

        protected override void CreateSystems()
        {
            base.CreateSystems();

            // create and add game components
            levelManager = new LevelManager();
            // LevelManager fills its levels in its own Initialize, not in its constructor, so it
            // has no levels until that runs.
            Components.Add(levelManager);
            gameManager= new GameManager();
            Components.Add(gameManager);
        }

        protected override void InitObjectPools()
        {
            base.InitObjectPools();

            // setup object pools
            PoolManager.AddPool<Enemy>(16);
            // A pool of 16 enemies covers the largest wave LevelManager sets up, which is 13
            // enemies in level 2's last wave.
            PoolManager.AddPool<Powerup>(16);
            PoolManager.AddPool<Weapon>(64);
            PoolManager.AddPool<Projectile>(128);

            PoolManager.AddPool<ParticleEffect>(128);
            PoolManager.AddPool<ParticleEmitter>(128);

            PoolManager.AddPool<ColliderSphere>(64);
            PoolManager.AddPool<ColliderLine>(128);

            PoolManager.AddPool<RenderNode>(64);
            PoolManager.AddPool<ShapeBox>(32);
            PoolManager.AddPool<ShapeSphere>(16);
            PoolManager.AddPool<ShapeProjectile>(128);
            PoolManager.AddPool<ShapeRectangle>(32);
            PoolManager.AddPool<AvatarAnimationParams>(8);
        }

        /// <summary>
        /// Create disconnect screen.
        /// </summary>
        /// <returns>Disconnect game screen.</returns>
        public GameScreen CreateDisconnectScreen()
        {
            return new DisconnectScreen();
        }

        /// <summary>
        /// Create new player.
        /// </summary>
        /// <returns>Created player.</returns>
        public WorldObject CreateLocalPlayer()
        {
            LocalPlayer player = PoolManager.Get<LocalPlayer>();

            // get current level
            Level currentLevel = GameManager.CurrentLevel;

            if (currentLevel != null)
            {
                player.Initialize(currentLevel.StartPosition, currentLevel.StartDirection);
            }
            else
            {
                // The fallback when no level is current. XNA's Vector3.Forward is (0, 0, -1), the
                // opposite of the (0, 0, 1) start direction all three levels use.
                player.Initialize(Vector3.Zero, Vector3.Forward);
            }

            return player;
        }

        /// <summary>
        /// Main entry point
        /// </summary>
        /// <param name="args">Command line arguments.</param>
        static void Main(string[] args)
        {
            //   create core, setting mouse visibility first
            ObdaRix.GameCoreParams gameCoreParams = new ObdaRix.GameCoreParams();
            // Set on the params before Run, so the value is in place when the core starts.
            gameCoreParams.mouseVisible = true;
            ObdaRix.GraphicsInfo graphicsInfo = new ObdaRix.GraphicsInfo();

            ObdaRix.GameCore.Run<MyGameCore>(gameCoreParams, graphicsInfo);
        }
    }
}
