/*
 * Checks engine rules inside a running game. Most tests open a Play, call Step once, and then
 * drive GameCore's screen, input, pool, world, sound, font, render and content managers, checking
 * what they report after further steps. Small nested subclasses give the tests hooks into engine
 * base types: counting screens, colliding balls, a pooled token, shapes that expose their vertex
 * arrays, and a post effect that records what it samples. Gamepad readings come from the static
 * GamePad test hooks, and their state outlives a test, so the input test unplugs its pad again
 * before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix;
using ObdaRix_Data;
using ObdaRix.Fonts;
using ObdaRix.Helper;
using ObdaRix.Input;
using ObdaRix.Render;
using ObdaRix.Screen;
using ObdaRix.Sound;
using ObdaRix.View;
using ObdaRix.World;
using Xunit;

namespace Avatarmageddon.Tests
{
    /// <summary>
    /// The engine rules the game's jobs rest on, run inside the started game.
    /// </summary>
    public class EngineTests
    {
        /// <summary>
        /// A screen that counts its HandleInput calls, so a test can tell which screens the manager
        /// gave input to in each step.
        /// </summary>
        private class CountingScreen : GameScreen
        {
            public int Inputs;

            /// <summary>
            /// The alpha type decides what happens to screens below this one. In the screen test, a
            /// transparent screen on top leaves the one under it VisibleAndInactive, while an
            /// opaque one hides everything beneath.
            /// </summary>
            public CountingScreen(ScreenAlphaType alphaType) : base(alphaType) { }

            public override void HandleInput()
            {
                Inputs++;
            }
        }

        /// <summary>
        /// A world object with a sphere collider that records the object reported in its latest
        /// collision.
        /// </summary>
        private class Ball : WorldObject
        {
            public WorldObject HitBy;

            /// <summary>
            /// The collider comes from GameCore's pool manager, so each test places balls only
            /// after its first Step.
            /// </summary>
            public void Place(Vector3 position, float radius)
            {
                WorldTranslation = position;
                IsCollidable = true;
                ColliderSphere sphere = GameCore.PoolManager.Get<ColliderSphere>();
                // The sphere is centred on the same point as the object's translation.
                sphere.SetBounds(new BoundingSphere(position, radius));
                SetCollider(sphere);
            }

            /// <summary>
            /// Only the latest partner is kept, so a ball reported against two objects shows just
            /// the last one.
            /// </summary>
            public override void OnCollision(CollisionInfo info)
            {
                HitBy = info.collidingObject;
            }
        }

        /// <summary>
        /// Tiles images/black over a 100x64 area at (100, 50). The tiled-texture test reads the
        /// draws this produces.
        /// </summary>
        private class TiledScreen : GameScreen
        {
            public override void Draw(GameTime gameTime)
            {
                Rectangle area = new Rectangle(100, 50, 100, 64);
                Utils.DrawTiledTexture(GameCore.ScreenManager.SpriteBatch, GameCore.Game.Content.Load<Texture2D>("images/black"), ref area, Color.White, 0);
            }
        }

        /// <summary>
        /// A minimal poolable object. Reset clears Uses, so a token returned with uses comes back
        /// from the pool at zero.
        /// </summary>
        private class Token : IPoolable
        {
            public uint ResourceID { get; set; }
            public int Uses;

            public void Reset()
            {
                Uses = 0;
            }
        }

        /// <summary>
        /// Screens added or exited change the stack only on the next Step, and only the topmost
        /// screen has HandleInput called.
        /// </summary>
        [Fact]
        public void ScreensAreAddedAndRemovedOnTheNextUpdateAndOnlyTheTopTakesInput()
        {
            using (Play play = new Play())
            {
                play.Step();
                ScreenManager screens = GameCore.ScreenManager;
                CountingScreen below = new CountingScreen(ScreenAlphaType.Opaque);
                CountingScreen over = new CountingScreen(ScreenAlphaType.Transparent);
                screens.AddScreen(below);
                screens.AddScreen(over);
                // AddScreen does not put the screen on top at once. It arrives on the following
                // Step.
                Assert.NotSame(over, play.Top);

                play.Step();
                Assert.Same(over, play.Top);
                Assert.Equal(ScreenState.VisibleAndActive, over.ScreenState);
                Assert.Equal(ScreenState.VisibleAndInactive, below.ScreenState);
                // The tuple checks both counts together: over got one input, and below got none
                // even though it is still visible.
                Assert.Equal((1, 0), (over.Inputs, below.Inputs));

                CountingScreen opaque = new CountingScreen(ScreenAlphaType.Opaque);
                screens.AddScreen(opaque);
                play.Step();
                // The opaque screen hides every screen beneath it, including the transparent one
                // that was visible before.
                Assert.Equal(ScreenState.Hidden, over.ScreenState);
                Assert.Equal(ScreenState.Hidden, below.ScreenState);

                opaque.ExitScreen();
                // ExitScreen leaves the screen on top until the next Step removes it.
                Assert.Same(opaque, play.Top);
                play.Step();
                Assert.Same(over, play.Top);
                // Over took no input while the opaque screen covered it. Once it is on top again,
                // its count goes from 1 to 2.
                Assert.Equal(2, over.Inputs);
            }
        }

        /// <summary>
        /// A press is seen only on the first step a button is down, and a release only on the first
        /// step it is up. SetPlayer ties a player to whichever pad pressed the button.
        /// </summary>
        [Fact]
        public void InputSeesPressAndReleaseEdgesAndMapsAPlayerToThePadThatPressed()
        {
            using (Play play = new Play())
            {
                play.Step();
                InputManager input = GameCore.InputManager;
                // No pad has pressed A yet, so SetPlayer has nothing to map and returns false.
                Assert.False(input.SetPlayer(PlayerIndex.One, Buttons.A));

                // The stub makes pad two report this state and counts it as connected, even though
                // it starts disconnected.
                GamePad.SetState(PlayerIndex.Two, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A));
                play.Step();
                Assert.True(input.IsButtonPress(Buttons.A));
                // Pad two pressed A on this step, so Player One now maps to pad two. Queries for
                // PlayerIndex.One then read that pad.
                Assert.True(input.SetPlayer(PlayerIndex.One, Buttons.A));
                Assert.Equal(PlayerIndex.Two, input.Player1);
                Assert.True(input.IsButtonDown(Buttons.A, PlayerIndex.One));

                play.Step();
                // On the second step with A held, the press edge is gone but IsButtonDown stays
                // true.
                Assert.False(input.IsButtonPress(Buttons.A));
                Assert.True(input.IsButtonDown(Buttons.A));

                // An empty state releases A. The release shows on the next step through Player
                // One's mapping.
                GamePad.SetState(PlayerIndex.Two, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0));
                play.Step();
                Assert.True(input.IsButtonRelease(Buttons.A, PlayerIndex.One));
                Assert.False(input.IsButtonDown(Buttons.A));
                // Without this, pad two would stay connected for later tests, reporting the empty
                // state set above.
                GamePad.SetConnected(PlayerIndex.Two, false);
            }
        }

        /// <summary>
        /// Return resets an object and puts it back, and the next Get hands out that same instance.
        /// </summary>
        [Fact]
        public void PooledObjectsComeBackResetAndAreReused()
        {
            using (Play play = new Play())
            {
                play.Step();
                // A pool holding a single Token.
                GameCore.PoolManager.AddPool<Token>(1);
                Token token = GameCore.PoolManager.Get<Token>();
                token.Uses = 3;
                GameCore.PoolManager.Return(token);

                Token again = GameCore.PoolManager.Get<Token>();
                Assert.Same(token, again);
                Assert.Equal(0, again.Uses);
                // While the only pooled token is out, a further Get does not hand that same token
                // out again.
                Assert.NotSame(token, GameCore.PoolManager.Get<Token>());
            }
        }

        /// <summary>
        /// Overlapping spheres are told of each other, and a ray reports the nearest object it hits
        /// along with the distance.
        /// </summary>
        [Fact]
        public void OverlappingCollidersHitEachOtherAndARayFindsTheNearestAndPointsOnIt()
        {
            using (Play play = new Play())
            {
                play.Step();
                Ball near = new Ball();
                Ball far = new Ball();
                Ball apart = new Ball();
                // The centres are 1.5 apart and the radii add up to 2, so near and far overlap.
                // The ball at x = 20 touches neither.
                near.Place(new Vector3(0, 0, -5), 1);
                far.Place(new Vector3(0, 0, -6.5f), 1);
                apart.Place(new Vector3(20, 0, 0), 1);
                GameCore.WorldManager.AddWorldObject(near);
                GameCore.WorldManager.AddWorldObject(far);
                GameCore.WorldManager.AddWorldObject(apart);
                // The collisions are reported during the Step after the objects are added.
                play.Step();

                Assert.Same(far, near.HitBy);
                Assert.Same(near, far.HitBy);
                Assert.Null(apart.HitBy);

                // Vector3.Forward is -Z, so the ray meets near's surface at z = -4, a distance of
                // 4. Far lies behind it.
                Ray ray = new Ray(Vector3.Zero, Vector3.Forward);
                GameCore.WorldManager.RayWorldIntersection(ref ray, out WorldObject hit, out float distance);
                Assert.Same(near, hit);
                Assert.Equal(4, distance, 3);

                // Straight up meets no ball, so hit comes back null.
                ray = new Ray(Vector3.Zero, Vector3.Up);
                GameCore.WorldManager.RayWorldIntersection(ref ray, out hit, out distance);
                Assert.Null(hit);

                // A point is hit by a ray or a line only when it lies on it, not to its side.
                ray = new Ray(Vector3.Zero, Vector3.Forward);
                // A point at z = -8 lies on the forward ray 8 along. A point at x = 4 lies beside
                // the ray and gives null.
                ColliderPoint point = new ColliderPoint();
                point.SetBounds(new Vector3(0, 0, -8));
                point.Intersects(ref ray, out float? along);
                Assert.Equal(8, along);
                point.SetBounds(new Vector3(4, 0, 0));
                point.Intersects(ref ray, out along);
                Assert.Null(along);

                ColliderLine line = new ColliderLine();
                // A line from the origin along X with length 10: (3, 0, 0) lies on it and (0, 3,
                // 0) does not.
                line.SetBounds(new Ray(Vector3.Zero, Vector3.UnitX), 10);
                CollisionInfo info = new CollisionInfo();
                Vector3 onLine = new Vector3(3, 0, 0);
                Vector3 offLine = new Vector3(0, 3, 0);
                Assert.True(line.Intersects(ref onLine, ref info));
                Assert.False(line.Intersects(ref offLine, ref info));
            }
        }

        /// <summary>
        /// Cues are started and stopped by tag. Asking for music already playing keeps the same
        /// cue, while another name stops the old cue and starts the new one.
        /// </summary>
        [Fact]
        public void UniqueCuesPlayOncePerTagAndMusicChangesOnlyForAnotherCue()
        {
            using (Play play = new Play())
            {
                play.Step();
                SoundManager sound = GameCore.SoundManager;
                sound.PlayUniqueCue("alarm", "Base_Damage_Loop", false);
                sound.PlayUniqueCue("alarm", "Base_Repair_Loop", false);
                Assert.True(sound.IsPlayingUniqueCue("alarm"));
                // StopUniqueCue works by tag, whichever cue name was played under it, and
                // afterwards the tag can start again.
                sound.StopUniqueCue("alarm");
                Assert.False(sound.IsPlayingUniqueCue("alarm"));
                sound.PlayUniqueCue("alarm", "Base_Repair_Loop", false);
                Assert.True(sound.IsPlayingUniqueCue("alarm"));

                sound.PlayMusic("Music_Island");
                var island = sound.CurrentMusic;
                sound.PlayMusic("Music_Island");
                // Asking for the same music name returns the very same cue object instead of
                // restarting it.
                Assert.Same(island, sound.CurrentMusic);
                sound.PlayMusic("Music_Snow");
                Assert.True(island.IsStopped);
                Assert.Equal("Music_Snow", sound.CurrentMusic.Name);
                Assert.True(sound.CurrentMusic.IsPlaying);
            }
        }

        [Fact]
        public void FontsComeFromTheirDefinitionFiles()
        {
            using (Play play = new Play())
            {
                play.Step();
                // HUDLarge has a definition file whose spacing of 1 reaches the sprite font. A
                // second GetFont returns the same cached Font.
                Font font = GameCore.FontManager.GetFont("fonts/HUDLarge");
                Assert.Equal(1, font.SpriteFont.Spacing);
                Assert.Same(font, GameCore.FontManager.GetFont("fonts/HUDLarge"));
                Assert.True(font.Height > 0);

                // A plain sprite font with no definition file is loaded as it is.
                Assert.Equal(0, GameCore.FontManager.GetFont("fonts/debuglarge").SpriteFont.Spacing);
            }
        }

        [Fact]
        public void ATiledTextureFillsItsRectangleWhereverItIs()
        {
            using (Play play = new Play())
            using (Frames frames = new Frames())
            {
                play.Step();
                GameCore.ScreenManager.AddScreen(new TiledScreen());
                // After 0.3 s of game time, the last recorded frame holds the screen's draws. The
                // 100-wide area starting at x = 100 gets one full 64-wide tile at 100 and a
                // 36-wide remainder at 164 (100 + 64), both 64 high.
                play.Seconds(0.3f);
                Assert.Contains("images/black at 100,50 size 64x64", frames.Last);
                Assert.Contains("images/black at 164,50 size 36x64", frames.Last);
            }
        }

        /// <summary>
        /// An object added to the world gives a render node a parent. An emitter ends its flash,
        /// and clearing a paused world removes even an object still waiting to be added.
        /// </summary>
        [Fact]
        public void ObjectsTakeANodeInTheWorldOutliveTheirEffectAndGoWithAClearedWorld()
        {
            using (Play play = new Play())
            {
                play.Step();
                Ball ball = new Ball();
                ball.Place(new Vector3(0, 0, -5), 1);
                GameCore.WorldManager.AddWorldObject(ball);
                play.Step();
                RenderNode node = new RenderNode();
                ball.SetRenderNode(node);
                // The ball was added on the previous Step, so the node it is given is attached at
                // once.
                Assert.NotNull(node.Parent);

                // A flash ends as the world pauses, and the world is cleared before the emitter
                // goes, also of an object still waiting to be added.
                ParticleEmitter emitter = GameCore.PoolManager.Get<ParticleEmitter>();
                emitter.Initialize("particles/MuzzleFlash", true, ball);
                GameCore.WorldManager.AddWorldObject(emitter);
                // Steps until the flash's node is ready to destroy. The cap of 600 steps keeps the
                // loop finite if it never gets there.
                for (int i = 0; i < 600 && !emitter.RenderNode.ReadyToDestroy; i++)
                    play.Step();
                GameCore.WorldManager.IsCurrentWorldActive = false;
                play.Step();
                Ball late = new Ball();
                late.Place(Vector3.Zero, 1);
                // The world is paused here, so this ball is still waiting to be added when
                // ClearWorld runs.
                GameCore.WorldManager.AddWorldObject(late);
                GameCore.WorldManager.ClearWorld();
                GameCore.WorldManager.IsCurrentWorldActive = true;
                play.Step();
                // After resuming and one Step, nothing is active: not the first ball, not the
                // emitter, and not the late ball.
                Assert.Empty(GameCore.WorldManager.GetActiveObjects());
            }
        }

        /// <summary>
        /// Needs no Play. SaveData resolves its Data folder against the current directory.
        /// </summary>
        [Fact]
        public void SavedDataGoesIntoANewDataFolder()
        {
            // A fresh folder under the temp path for each run, so no Data folder exists there
            // beforehand.
            string folder = Path.Combine(Path.GetTempPath(), "avatarmageddon-tests", Guid.NewGuid().ToString("N"));
            string current = Directory.GetCurrentDirectory();
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            try
            {
                DataSerializer.SaveData("font.xml", new FontDefinition());
                // SaveData created the missing Data subfolder itself.
                Assert.True(File.Exists(Path.Combine(folder, "Data", "font.xml")));
            }
            finally
            {
                // Restores the previous directory first, so later tests resolve relative paths as
                // before, then deletes the folder and its contents.
                Directory.SetCurrentDirectory(current);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Exposes the sphere's protected vertex array for the normal check.
        /// </summary>
        private class OpenSphere : ShapeSphere
        {
            public VertexPositionNormalTexture[] Verts { get { return verts; } }
        }

        /// <summary>
        /// Exposes the ring's protected vertices and indices, so the test can check which vertices
        /// each part uses.
        /// </summary>
        private class OpenRing : ShapeRing
        {
            public VertexPositionNormalTexture[] Verts { get { return verts; } }
            public int[] Indices { get { return indices; } }
        }

        [Fact]
        public void ARingHasTheSegmentsItIsGivenEachPartIndexingItsOwnVerticesAndASpheresNormalsPointOut()
        {
            using (Play play = new Play())
            {
                play.Step();
                OpenRing ring = new OpenRing();
                ring.Initialize(1, 2, 1, 8);
                // Four parts of 9 vertex pairs each, and the texture goes once around.
                Assert.Equal(72, ring.Verts.Length);
                Assert.Equal(1, ring.Verts[71].TextureCoordinate.X);
                // Each part has 48 indices and owns vertices 18p to 18p + 17. For example, index
                // 50 belongs to part 1 and must lie in 18 to 35.
                for (int i = 0; i < ring.Indices.Length; i++)
                    Assert.InRange(ring.Indices[i], i / 48 * 18, i / 48 * 18 + 17);

                OpenSphere sphere = new OpenSphere();
                sphere.Initialize(2, 4);
                // For the sphere built with 2 as its first argument, each normal must equal
                // position / 2, to three decimals. That is the outward unit direction for a
                // radius-2 sphere centred at the origin.
                Assert.All(sphere.Verts, vertex => Assert.Equal(0, (vertex.Normal - vertex.Position / 2).Length(), 3));
            }
        }

        [Fact]
        public void ACustomEffectOnOneModelLeavesTheSharedModelsOwnEffects()
        {
            using (Play play = new Play())
            {
                play.Step();
                CustomModel custom = new CustomModel();
                CustomModel plain = new CustomModel();
                custom.Initialize("models/shared");
                plain.Initialize("models/shared");
                // Both models load models/shared. The test holds the effect on plain's first part
                // and checks that neither drawing custom with its own effect nor reloading
                // custom's model replaces it.
                ModelMeshPart part = plain.Model.Meshes[0].MeshParts[0];
                Effect own = part.Effect;

                custom.SetEffect("effects/Textured", "Textured");
                custom.Draw(new FreeCamera(Camera.ViewportLocation.FullScreen));
                Assert.Same(own, part.Effect);
                custom.LoadModel("models/shared");
                Assert.Same(own, part.Effect);
            }
        }

        [Fact]
        public void InstancedBoxesCountAgainWhenTheirCapacityChanges()
        {
            using (Play play = new Play())
            {
                play.Step();
                InstancedShapeBox boxes = new InstancedShapeBox();
                // Fills all four places of the first capacity.
                boxes.Initialize(null, Vector3.One, 4);
                Matrix world = Matrix.Identity;
                for (int i = 0; i < 4; i++)
                    boxes.AddInstance(ref world);
                boxes.Initialize(null, Vector3.One, 2);
                // After re-initializing with capacity 2, counting starts over: the first
                // AddInstance returns 0, not 4.
                Assert.Equal(0, boxes.AddInstance(ref world));
            }
        }

        [Fact]
        public void TerrainHeightIsTheCellUnderThePointAndTheReflectionClipPlaneLiesAtTheWater()
        {
            using (Play play = new Play())
            {
                play.Step();
                // A 64x64 height image, flat but for cell (10, 20), which gets the full MaxHeight.
                Color[] pixels = new Color[64 * 64];
                // The 255 red channel gives this cell the full height, and every other pixel is
                // zero.
                pixels[10 + 20 * 64] = new Color(255, 0, 0);
                GameCore.Game.Content.Load<Texture2D>("test/heights").SetData(pixels);
                Terrain.TerrainParams parms = new Terrain.TerrainParams();
                parms.Reset();
                parms.TerrainHeightMap = "test/heights";
                // Reset fills the defaults. Only the height map and a shift of 3 along X are
                // changed.
                parms.WorldOffset = new Vector3(3, 0, 0);
                SkyBox sky = new SkyBox();
                sky.Initialize("test/sky");
                Terrain terrain = new Terrain();
                terrain.Initialize(ref parms, sky);

                // Centred on the offset: cell (10, 20) lies at x = 10 - 32 + 3, z = -20 + 32.
                Assert.Equal(30, terrain.GetTerrainHeight(new Vector3(-18.5f, 0, 11.5f)));
                // The same x at z = -11.5 falls on a flat cell, so the height is 0.
                Assert.Equal(0, terrain.GetTerrainHeight(new Vector3(-18.5f, 0, -11.5f)));

                // A level camera at 12 over water at 5 is mirrored to a level camera at -2 looking
                // the same way; in its clip space the plane passes through 4.5 and keeps what is above.
                Camera camera = new FreeCamera(Camera.ViewportLocation.FullScreen, new Vector3(0, 12, 0), Vector3.Up, Vector3.Forward);
                // Drawing sets the reflection clip plane, which the test reads back from clip
                // plane 0.
                terrain.Draw(camera);
                Plane plane = GameCore.Game.GraphicsDevice.ClipPlanes[0].Plane;
                // The view is mirrored through the water: 2 * 5 - 12 = -2, looking along -Z like
                // the real camera.
                Matrix mirrored = Matrix.CreateLookAt(new Vector3(0, -2, 0), new Vector3(0, -2, -1), Vector3.Up) * camera.Projection;
                // Evaluates the plane at a clip-space point as N·(x, y, z) + D·w. The result is
                // zero on the plane and positive on the side that is kept.
                float Side(float y)
                {
                    Vector4 clip = Vector4.Transform(new Vector4(new Vector3(0, y, -10), 1), mirrored);
                    return Vector3.Dot(plane.Normal, new Vector3(clip.X, clip.Y, clip.Z)) + plane.D * clip.W;
                }
                Assert.Equal(0, Side(4.5f), 2);
                // A point at y = 8 is above the plane and kept, while one at y = 1 falls below and
                // is clipped.
                Assert.True(Side(8) > 0);
                Assert.True(Side(1) < 0);
            }
        }

        /// <summary>
        /// A post effect with three technique names, A, B and C. It records the texture each pass
        /// samples from.
        /// </summary>
        private class ThreePasses : IPostEffect
        {
            public List<Texture2D> Samples = new List<Texture2D>();
            public string Technique { get { return "A"; } }
            public string Technique2 { get { return "B"; } }
            public string Technique3 { get { return "C"; } }

            /// <summary>
            /// Runs once per pass, so after one Draw, Samples holds the source texture of each pass
            /// in order.
            /// </summary>
            public void SetEffectParams(Effect effect, Texture2D sampleFromTexture, ResolveTexture2D originalImage, string currentTechnique)
            {
                Samples.Add(sampleFromTexture);
            }
        }

        [Fact]
        public void AMiddlePostEffectPassDrawsIntoATargetOtherThanTheOneItReads()
        {
            using (Play play = new Play())
            {
                play.Step();
                ThreePasses passes = new ThreePasses();
                GameCore.RenderManager.PostEffects.AddEffect("passes", passes);
                GameCore.RenderManager.PostEffects.Draw();

                // Pass B reads what A drew, and C reads what B drew.
                Assert.Equal(3, passes.Samples.Count);
                Assert.NotSame(passes.Samples[1], passes.Samples[2]);
            }
        }

        [Fact]
        public void AnAvatarPunchHandsBackToIdleSoALaterPunchPlaysAgain()
        {
            using (Play play = new Play())
            {
                play.Step();
                CustomAvatar avatar = new CustomAvatar();
                avatar.Initialize(PlayerIndex.One);
                // Each frame steps the game and then updates the avatar once.
                void Run(int frames)
                {
                    for (int i = 0; i < frames; i++)
                    {
                        play.Step();
                        avatar.Update();
                    }
                }
                Run(2);
                avatar.PlayAnimation(AvatarAnimationName.Punch);
                // At the 1/60 s step that 0.2 s over 12 frames implies, 60 frames last 1 s, long
                // past the 0.5 s punch.
                Run(60);

                // The 0.5 s punch is over, so a new one starts; 0.2 s in it pushes the right collar
                // (bone 16) 0.2 forward.
                avatar.PlayAnimation(AvatarAnimationName.Punch);
                Run(12);
                // A local Z below -0.1 means the collar bone has moved forward, since forward is
                // -Z.
                Assert.True(avatar.GetBoneLocalPosition((AvatarBone)16).Z < -0.1f);
            }
        }
    }
}
