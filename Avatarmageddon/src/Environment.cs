/*
 * Builds and tears down a level's scenery from one of three fixed parameter sets. The constructor
 * fills a table keyed by the integer value of EnvironmentType. CreateEnvironment picks a set,
 * hangs a skybox, an optional lens flare, the terrain and the arena markings under one pooled
 * world object's render node, loads the cube map, starts the ambient cue and adds a glow post
 * effect. Weather particles come later through PostLocalPlayerCreate because they are given the
 * gameplay screen's Player1. Reset removes the named glow effect and cue, drops every reference
 * and falls back to the Island set.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Render;
using ObdaRix.Screen;
using ObdaRix.World;

namespace Avatarmageddon
{
    public class Environment
    {
        /// <summary>
        /// Passed as both blur arguments of the glow post effect that CreateEnvironment adds.
        /// </summary>
        public const float DEFAULT_BLUR_AMOUNT = 0.02f;

        /// <summary>
        /// Settings for one environment. Any field InitParams does not assign keeps the default
        /// shown here; for example, Island keeps AmbientLight 0.6 and TerrainTextureScale 5.
        /// </summary>
        public class EnvironmentParams
        {
            /// <summary>
            /// Defaults to 0, and CreateEnvironment creates a lens flare only when this is above 0.
            /// </summary>
            public float LensFlareSize;
            public string Skybox = "";
            public string EnvironmentMap = "";
            public Vector3 LightDirection = Vector3.Down;
            public float AmbientLight = 0.6f;
            public float TerrainTextureScale = 5f;
            public float TerrainScale = 1f;
            public float MaxHeight = 30f;
            public Vector3 WorldOffset = Vector3.Zero;
            public bool Water = true;
            public float WaterHeight = 5f;
            public float WaveLength = 0.1f;
            public float WaveHeight = 0.3f;
            public string WaterBumpMap = "";
            public float WindForce = 0.002f;
            public Vector3 WindDirection = Vector3.Backward;
            public string TerrainHeightMap = "";
            public string TerrainTexture0 = "";
            public string TerrainTexture1 = "";
            public string TerrainTexture2 = "";
            public string TerrainTexture3 = "";
            public string AmbientSoundCue = "";
            public string GroundSpawnEffect = "";
            public string SkySpawnEffect = "";
        }

        /// <summary>
        /// Read by PostLocalPlayerCreate to decide which weather emitter, if any, to add.
        /// </summary>
        private EnvironmentType type;
        private EnvironmentParams currentParams;
        private WorldObject environmentObject;
        private Terrain terrain;
        private SkyBox skybox;
        private LensFlare lensFlare;
        private TextureCube environmentMap;

        /// <summary>
        /// Filled once by InitParams, one entry per type. Looking up a type that was never added
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, EnvironmentParams> environments = new Dictionary<int, EnvironmentParams>();

        /// <summary>
        /// Returns the instance held in the table, so any change made through it is still there the
        /// next time that environment is chosen.
        /// </summary>
        public EnvironmentParams Params { get { return currentParams; } }
        /// <summary>
        /// Null until CreateEnvironment runs and again after Reset.
        /// </summary>
        public TextureCube EnvironmentMap { get { return environmentMap; } }

        public Environment()
        {
            InitParams();
        }

        /// <summary>
        /// Also sets Island as the current parameters, so Params is still usable after teardown.
        /// </summary>
        public void Reset()
        {
            GameCore.RenderManager.PostEffects.RemoveEffect("environmentglow");
            GameCore.SoundManager.StopUniqueCue("ambientenvironment");

            type = EnvironmentType.Island;
            currentParams = environments[(int)type];
            environmentObject = null;
            terrain = null;
            skybox = null;
            lensFlare = null;
            environmentMap = null;
        }

        /// <summary>
        /// The order matters: the world object must exist before anything is added to its render
        /// node, the skybox must exist before the terrain receives it, and the terrain and arena
        /// read GameArea.Radius, so the area must already be set.
        /// </summary>
        public void CreateEnvironment(EnvironmentType _type)
        {
            type = _type;
            currentParams = environments[(int)type];

            // This pooled object is the single parent of the skybox, flare, terrain and arena
            // shapes, and it carries the ground collider.
            environmentObject = GameCore.PoolManager.Get<WorldObject>();
            environmentObject.SetRenderNode(GameCore.PoolManager.Get<RenderNode>());
            GameCore.WorldManager.AddWorldObject(environmentObject);

            CreateSkybox();
            if (Params.LensFlareSize > 0) { CreateLensFlare(); }

            CreateTerrain();
            CreateEnvironmentMap();
            CreateArena();

            // Only a null cue name skips playback. The cue is started under a fixed unique name,
            // which Reset stops.
            if (currentParams.AmbientSoundCue != null)
                GameCore.SoundManager.PlayUniqueCue("ambientenvironment", currentParams.AmbientSoundCue, true);

            // Registered under the same name that Reset removes.
            GameCore.RenderManager.PostEffects.AddEffect("environmentglow", new PostEffectGlow(DEFAULT_BLUR_AMOUNT, DEFAULT_BLUR_AMOUNT, 0.6f));
        }

        /// <summary>
        /// Only Snow and Desert get weather; Island gets none.
        /// </summary>
        public void PostLocalPlayerCreate()
        {
            if (type == EnvironmentType.Snow) { CreateSnowFlakes(); }
            else if (type == EnvironmentType.Desert) { CreateSandStorm(); }
        }

        public float GetTerrainHeight(Vector3 worldPos)
        {
            // Before CreateEnvironment or after Reset, this returns negative infinity instead of
            // querying a terrain that does not exist.
            if (terrain == null) return float.NegativeInfinity;

            return terrain.GetTerrainHeight(worldPos);
        }


        private void CreateSkybox()
        {
            skybox = GameCore.PoolManager.Get<SkyBox>();
            skybox.Initialize(Params.Skybox);

            environmentObject.RenderNode.AddChild(skybox);
        }

        private void CreateLensFlare()
        {
            lensFlare = GameCore.PoolManager.Get<LensFlare>();
            // Size and light direction are assigned before Initialize is called.
            lensFlare.GlowSize = Params.LensFlareSize;
            lensFlare.LightDirection = Params.LightDirection;
            lensFlare.Initialize();

            environmentObject.RenderNode.AddChild(lensFlare);
        }

        private void CreateTerrain()
        {
            // Reset first supplies the terrain's own defaults for anything not copied; every
            // copied field comes straight from the current environment set.
            Terrain.TerrainParams tParams = new Terrain.TerrainParams();
            tParams.Reset();
            tParams.LightDirection = Params.LightDirection;
            tParams.AmbientLight = Params.AmbientLight;
            tParams.TerrainTextureScale = Params.TerrainTextureScale;
            tParams.TerrainScale = Params.TerrainScale;
            tParams.MaxHeight = Params.MaxHeight;
            tParams.WorldOffset = Params.WorldOffset;
            tParams.Water = Params.Water;
            tParams.WaterHeight = Params.WaterHeight;
            tParams.WaveHeight = Params.WaveHeight;
            tParams.WaveLength = Params.WaveLength;
            tParams.WaterBumpMap = Params.WaterBumpMap;
            tParams.WindDirection = Params.WindDirection;
            tParams.WindForce = Params.WindForce;
            tParams.TerrainHeightMap = Params.TerrainHeightMap;
            tParams.TerrainTexture0 = Params.TerrainTexture0;
            tParams.TerrainTexture1 = Params.TerrainTexture1;
            tParams.TerrainTexture2 = Params.TerrainTexture2;
            tParams.TerrainTexture3 = Params.TerrainTexture3;

            terrain = GameCore.PoolManager.Get<Terrain>();
            // Needs the skybox created earlier in CreateEnvironment.
            terrain.Initialize(ref tParams, skybox);
            // Island, for example, is moved by (0, 0, 1.5) * 1.5 = (0, 0, 2.25).
            terrain.WorldTransform = Matrix.CreateTranslation(Params.WorldOffset);

            environmentObject.RenderNode.AddChild(terrain);

            // Collision uses one flat box rather than the heightmap. With a radius of 20, it spans
            // -20 to 20 in X and Z and -1 to -0.01 in Y, so its top sits just below zero.
            float areaRad = MyGameCore.GameManager.GameArea.Radius;
            environmentObject.IsCollidable = true;
            ColliderBox box = GameCore.PoolManager.Get<ColliderBox>();
            box.SetBounds(new BoundingBox(new Vector3(-areaRad, -1, -areaRad), new Vector3(areaRad, -0.01f, areaRad)));
            environmentObject.SetCollider(box);
        }

        private void CreateArena()
        {
            float arenaRad = MyGameCore.GameManager.GameArea.Radius;

            ShapeCylinder platform = GameCore.PoolManager.Get<ShapeCylinder>();
            platform.Initialize("images/objects/bumpyplastic", 2.5f, 0.2f, 8);
            platform.LightDirection = Params.LightDirection;
            platform.Ambient = new Vector3(Params.AmbientLight, Params.AmbientLight, Params.AmbientLight);
            platform.Diffuse = new Vector3(0.1f, 0.1f, 0.1f);
            platform.SpecularPower = -1f;
            // Sits 0.1 above the origin, which is above the collider's top at -0.01.
            platform.WorldTransform = Matrix.CreateTranslation(0, 0.1f, 0);
            environmentObject.RenderNode.AddChild(platform);

            InstancedShapeBox blocks = GameCore.PoolManager.Get<InstancedShapeBox>();
            // Each strip is as long as the arena diameter, so 40 for a radius of 20.
            blocks.Initialize("images/white", new Vector3(arenaRad * 2f, 0.02f, 0.5f), 4);
            blocks.LightDirection = Params.LightDirection;
            blocks.Ambient = new Vector3(0.1f, 0.1f, 0.1f);
            blocks.Diffuse = new Vector3(0.5f, 0.5f, 0.5f);
            // The four strip instances are rotated about Y by 0, 45, 90 and 135 degrees.
            Matrix world = Matrix.Identity;
            blocks.AddInstance(ref world);
            world = Matrix.CreateRotationY(MathHelper.PiOver4);
            blocks.AddInstance(ref world);
            world = Matrix.CreateRotationY(MathHelper.PiOver2);
            blocks.AddInstance(ref world);
            world = Matrix.CreateRotationY(MathHelper.PiOver2 + MathHelper.PiOver4);
            blocks.AddInstance(ref world);

            environmentObject.RenderNode.AddChild(blocks);

            ShapeRing ring = GameCore.PoolManager.Get<ShapeRing>();
            // The second radius argument exceeds the first by 2 * TerrainScale; with a radius of
            // 20 and a scale of 1.5, that gives 20 and 23.
            ring.Initialize("images/objects/bumpyplastic", arenaRad, arenaRad + 2 * Params.TerrainScale, 1, 64);
            ring.LightDirection = Params.LightDirection;
            ring.Ambient = new Vector3(Params.AmbientLight, Params.AmbientLight, Params.AmbientLight);
            ring.Diffuse = new Vector3(0.1f, 0.1f, 0.1f);
            ring.SpecularPower = -1f;
            ring.WorldTransform = Matrix.CreateTranslation(0, 0.5f, 0);

            environmentObject.RenderNode.AddChild(ring);
        }

        private void CreateEnvironmentMap()
        {
            // Loaded through the game's content manager and exposed through the EnvironmentMap
            // property.
            environmentMap = GameCore.Game.Content.Load<TextureCube>(Params.EnvironmentMap);
        }

        private void CreateSnowFlakes()
        {
            // The emitter is added to the world manager directly, not under the environment's
            // render node, and this class keeps no reference to it.
            ParticleEmitter flakes = GameCore.PoolManager.Get<ParticleEmitter>();
            flakes.Initialize("particles/Snowflakes", true, MyGameCore.GameManager.GameplayScreen.Player1, Vector3.Zero);
            flakes.SetStartTime(1f);
            GameCore.WorldManager.AddWorldObject( flakes );
        }

        private void CreateSandStorm()
        {
            // Set up like the snow emitter: tied to Player1 with a zero offset and a start time of
            // 1.
            ParticleEmitter sandstorm = GameCore.PoolManager.Get<ParticleEmitter>();
            sandstorm.Initialize("particles/Sandstorm", true, MyGameCore.GameManager.GameplayScreen.Player1, Vector3.Zero);
            sandstorm.SetStartTime(1f);
            GameCore.WorldManager.AddWorldObject(sandstorm);
        }

        public void Update()
        {
        }


        /// <summary>
        /// Each set begins from a new EnvironmentParams, so the defaults apply to every field left
        /// unassigned.
        /// </summary>
        private void InitParams()
        {
            EnvironmentParams parms = new EnvironmentParams();

            parms.Skybox = "images/skyboxes/island";
            parms.EnvironmentMap = "images/environmentmaps/island";
            parms.LensFlareSize = 100f;
            // Normalized so that the light direction has unit length whatever components are
            // typed.
            parms.LightDirection = Vector3.Normalize(new Vector3(-0.07f, -0.46f, -0.88f));
            parms.MaxHeight = 60;
            parms.TerrainScale = 1.5f;
            // Uses parms.TerrainScale, so TerrainScale must be assigned before this line.
            parms.WorldOffset = new Vector3(0, 0, 1.5f) * parms.TerrainScale;
            parms.Water = false;
            parms.TerrainHeightMap = "images/terrain/heightmapisland";
            parms.TerrainTexture0 = "images/terrain/sand";
            parms.TerrainTexture1 = "images/terrain/grass";
            parms.TerrainTexture2 = "images/terrain/cliffs";
            parms.TerrainTexture3 = "images/terrain/snow";
            parms.AmbientSoundCue = "Island_Ambient";
            parms.GroundSpawnEffect = "particles/SpawnGroundIsland";
            parms.SkySpawnEffect = "particles/SpawnSky";

            // Dictionary.Add throws on a duplicate key, so each type can be registered only once.
            environments.Add((int)EnvironmentType.Island, parms);


            parms = new EnvironmentParams();
            parms.Skybox = "images/skyboxes/desert";
            parms.EnvironmentMap = "images/environmentmaps/desert";
            parms.LensFlareSize = 250.0f;
            parms.LightDirection = Vector3.Normalize(new Vector3(0.63f, -0.18f, -0.77f));
            parms.AmbientLight = 0.5f;
            parms.TerrainTextureScale = 4f;
            parms.MaxHeight = 12f;
            parms.TerrainScale = 1.5f;
            // (2, 0, 0) * 1.5 gives an offset of (3, 0, 0).
            parms.WorldOffset = new Vector3(2f, 0, 0) * parms.TerrainScale;
            parms.WindDirection = new Vector3(0, 0, 1);
            parms.Water = false;
            parms.TerrainHeightMap = "images/terrain/heightmapdesert";
            parms.TerrainTexture0 = "images/terrain/desertclose";
            parms.TerrainTexture1 = "images/terrain/desertfar";
            parms.TerrainTexture2 = "images/terrain/desertfar";
            parms.TerrainTexture3 = "images/terrain/desertfar";
            parms.AmbientSoundCue = "Desert_Ambient";
            parms.GroundSpawnEffect = "particles/SpawnGroundDesert";
            parms.SkySpawnEffect = "particles/SpawnSky";

            environments.Add((int)EnvironmentType.Desert, parms);

            parms = new EnvironmentParams();
            parms.Skybox = "images/skyboxes/snow";
            parms.EnvironmentMap = "images/environmentmaps/snow";
            parms.LensFlareSize = 300f;
            parms.LightDirection = Vector3.Normalize(new Vector3(-0.05f, -0.98f, 0.1f));
            parms.AmbientLight = 0.15f;
            parms.TerrainTextureScale = 10f;
            parms.MaxHeight = 45f;
            parms.TerrainScale = 1.5f;
            // (2.5, 0, 0.5) * 1.5 gives an offset of (3.75, 0, 0.75).
            parms.WorldOffset = new Vector3(2.5f, 0, 0.5f) * parms.TerrainScale;
            parms.Water = false;
            parms.TerrainHeightMap = "images/terrain/heightmapsnow";
            parms.TerrainTexture0 = "images/terrain/ice";
            parms.TerrainTexture1 = "images/terrain/snowclose";
            parms.TerrainTexture2 = "images/terrain/snowfar";
            parms.TerrainTexture3 = "images/terrain/snowfar";
            parms.AmbientSoundCue = "Snow_Ambient";
            parms.GroundSpawnEffect = "particles/SpawnGroundSnow";
            parms.SkySpawnEffect = "particles/SpawnSky";

            environments.Add((int)EnvironmentType.Snow, parms);
        }
    }
}
