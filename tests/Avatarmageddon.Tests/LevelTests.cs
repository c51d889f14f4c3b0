/*
 * Drives the game from the main menu into a level and checks what the level does: which areas the
 * level select opens, how the first wave rises and walks, how stick and trigger input move, aim,
 * shoot and repair, what dropped powerups grant, and how a win or a loss ends on the level-over
 * screen. Each test builds its own Play, and sometimes a Frames whose Last and All texts the
 * asserts search for printed strings and image names. Input set through Play.Hold stays in force
 * for the steps that follow, until Play.Release or another Hold. The private helpers below step
 * the game until a condition holds, steer or aim the player, or kill an enemy beside it, and they
 * fail the test when time runs out.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix;
using ObdaRix.View;
using ObdaRix.World;
using Xunit;

namespace Avatarmageddon.Tests
{
    /// <summary>
    /// Choosing an area, playing a level to its end and the level-over screen.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// In trial mode the level select opens only the first area, even though the saved stats
        /// unlock the second. Outside trial the second area opens too, and choosing it starts level
        /// 2 with the desert music.
        /// </summary>
        [Fact]
        public void LevelSelectOpensOnlyTheFirstAreaInTrialAndTheSavedUnlocksOtherwise()
        {
            using (Play play = new Play())
            using (Frames frames = new Frames())
            {
                play.ToMainMenu();
                // Area 2 is unlocked in the stats before the level select opens, so the first half
                // shows trial mode overriding a saved unlock.
                MyGameCore.GameManager.GameStats.UnlockLevel(2);
                play.Press(Buttons.A);
                play.Until<LevelSelectScreen>(2);
                // With the second area shut in trial, moving right leaves the first area's title
                // on screen. The thumbnail at 108 is open, and those at 473 and 838 stay locked.
                play.Press(Buttons.DPadRight);
                play.Seconds(0.3f);
                Assert.Contains("\"Breecher's Island\"", frames.Last);
                Assert.DoesNotContain("thumbnailLocked at 108,284", frames.Last);
                Assert.Contains("thumbnailLocked at 473,284", frames.Last);
                Assert.Contains("thumbnailLocked at 838,284", frames.Last);

                play.Press(Buttons.B);
                play.Until<MainMenuScreen>(2);
                // Leaving trial mode takes effect on the next visit to the level select, and then
                // only the third thumbnail stays locked.
                Guide.SimulateTrialMode = false;
                play.Press(Buttons.A);
                play.Until<LevelSelectScreen>(2);
                play.Press(Buttons.DPadRight);
                play.Seconds(0.3f);
                Assert.Contains("\"Dust Shard\"", frames.Last);
                Assert.DoesNotContain("thumbnailLocked at 473,284", frames.Last);
                Assert.Contains("thumbnailLocked at 838,284", frames.Last);

                // Right from the second area shows the first again, passing over the locked third,
                // and left comes back to the second.
                play.Press(Buttons.DPadRight);
                play.Seconds(0.3f);
                Assert.Contains("\"Breecher's Island\"", frames.Last);
                play.Press(Buttons.DPadLeft);
                play.Seconds(0.3f);
                Assert.Contains("\"Dust Shard\"", frames.Last);

                play.Press(Buttons.A);
                GameplayScreen gameplay = play.Until<GameplayScreen>(2);
                Assert.Equal(2, gameplay.CurrentLevelNumber);
                Assert.Equal("Music_Desert", GameCore.SoundManager.CurrentMusic.Name);
            }
        }

        /// <summary>
        /// The first wave's four green enemies appear below ground near the rim, 34 to 35.25 units
        /// out. They land at height 1.25, walk inward at roughly half a unit to one unit per
        /// second, and stop at the base, where each second takes about 10 of its health.
        /// </summary>
        [Fact]
        public void AnEnemyOfTheFirstWaveRisesAtTheRimWalksInAndDamagesTheBaseOnContact()
        {
            using (Play play = new Play())
            {
                GameplayScreen gameplay = StartLevel(play);
                Assert.Equal("Music_Island", GameCore.SoundManager.CurrentMusic.Name);
                // Wave 0 means no wave has begun yet; the first one must start within two seconds.
                Assert.Equal(0, gameplay.CurrentWave);

                Step(play, 2, () => gameplay.CurrentWave == 1);
                Enemy[] enemies = Enemies();
                Assert.Equal(4, enemies.Length);
                Assert.All(enemies, enemy =>
                {
                    Assert.Equal(EnemyType.A_Green, enemy.EnemyType);
                    Assert.True(enemy.WorldTranslation.Y < 0);
                    Assert.InRange(Flat(enemy.WorldTranslation).Length(), 34f, 35.25f);
                });

                // 2.1 seconds is long enough for the risen enemies to reach their walking height
                // of 1.25.
                play.Seconds(2.1f);
                Enemy walker = enemies[0];
                Vector3 landed = walker.WorldTranslation;
                Assert.Equal(1.25f, landed.Y, 3);
                play.Seconds(1);
                // The drop in horizontal distance to the centre over one second measures the
                // walking speed.
                Assert.InRange(Flat(landed).Length() - Flat(walker.WorldTranslation).Length(), 0.45f, 1.05f);

                // Brought to five units from the middle on its own way in, to meet the base soon.
                walker.WorldTranslation = Flat(walker.WorldTranslation) * (5 / Flat(walker.WorldTranslation).Length()) + Vector3.Up * landed.Y;
                BaseStructure playerBase = gameplay.PlayerBase;
                // Waits for the first damage, then checks over a full second that the enemy holds
                // still while the base loses about 10 health.
                Step(play, 3, () => playerBase.Health < playerBase.MaxHealth);
                Vector3 stopped = walker.WorldTranslation;
                float health = playerBase.Health;
                play.Seconds(1);
                Assert.Equal(stopped, walker.WorldTranslation);
                Assert.InRange(health - playerBase.Health, 9.5f, 10.5f);
                Assert.True(GameCore.SoundManager.IsPlayingUniqueCue("basedamage"));
            }
        }

        /// <summary>
        /// Fifty enemies in one wave cannot each get their own place on the rim. The wave must
        /// still start within two seconds and put all fifty into the world.
        /// </summary>
        [Fact]
        public void AWaveTooBigToSpreadOverTheRimStillRisesWhole()
        {
            using (Play play = new Play())
            {
                GameplayScreen gameplay = StartLevel(play);
                // Replaces the level's first wave before it starts, so this crowd is the next wave
                // to rise.
                Level.Wave crowd = new Level.Wave(1);
                crowd.Add(EnemyType.A_Green, EnemySpawnType.Ground, 50, 0.5f, 1.0f);
                gameplay.CurrentLevel.Waves[0] = crowd;
                // The stepping runs on a task with a ten-second limit, so if spawning never
                // finishes the test fails instead of hanging.
                Assert.True(Task.Run(() => Step(play, 2, () => gameplay.CurrentWave == 1)).Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(50, Enemies().Length);
            }
        }

        [Fact]
        public void TheLeftStickStrafesInsideTheArenaAndTheRightStickTurnsAndLooksByTheOptions()
        {
            using (Play play = new Play())
            {
                play.ToMainMenu();
                // These preferences are set before the level starts so that the player built for
                // the level takes them up.
                MyGameCore.GameManager.GameStats.PreferenceInvertYAxis = true;
                MyGameCore.GameManager.GameStats.PreferenceLookXSensitivity = 1;
                GameplayScreen gameplay = StartLevel(play);
                LocalPlayer player = gameplay.Player1;

                Vector3 start = player.WorldTranslation;
                // Hold takes the left stick, the right stick, the left trigger and then the
                // trigger that fires, as the helpers below use them. Full stick to the right for
                // one second strafes 10 units along the player's right, with no forward movement.
                Play.Hold(Vector2.UnitX, Vector2.Zero, 0, 0);
                play.Seconds(1);
                Vector3 moved = player.WorldTranslation - start;
                Assert.Equal(10, Vector3.Dot(moved, player.WorldTransform.Right), 1);
                Assert.Equal(0, Vector3.Dot(moved, player.WorldTransform.Forward), 1);

                Play.Hold(new Vector2(0, -1), Vector2.Zero, 0, 0);
                play.Seconds(3);
                // The player ends 30 to 35.25 units from the centre, which is the same outer bound
                // as the rim the enemies rise on, so the arena edge holds the player in.
                Assert.InRange(Flat(player.WorldTranslation).Length(), 30, 35.25f);

                Vector3 facing = player.WorldTransform.Forward;
                // Full right stick for half a second gives a quarter turn. The signed angle from
                // the old forward to the new one, taken from the cross product's Y and the dot
                // product, comes to -π/2.
                Play.Hold(Vector2.Zero, Vector2.UnitX, 0, 0);
                play.Seconds(0.5f);
                Vector3 turned = player.WorldTransform.Forward;
                Assert.Equal(-MathHelper.PiOver2, (float)Math.Atan2(Vector3.Cross(facing, turned).Y, Vector3.Dot(facing, turned)), 1);

                // With the Y axis inverted, holding the right stick up tilts the camera to look
                // upward within 0.2 seconds.
                Play.Hold(Vector2.Zero, Vector2.UnitY, 0, 0);
                play.Seconds(0.2f);
                Assert.True(GameCore.ViewManager.Camera1.Forward.Y > 0.2f);
            }
        }

        /// <summary>
        /// Aiming at the nearest enemy and holding the firing trigger kills it. The score ends
        /// between 200 and 300, and the screen then prints that score and the 1 / 10 count.
        /// </summary>
        [Fact]
        public void ThePlayersShotsKillAnEnemyAndScoreItsWorthByHowFastItDied()
        {
            using (Play play = new Play())
            using (Frames frames = new Frames())
            {
                GameplayScreen gameplay = StartLevel(play);
                LocalPlayer player = gameplay.Player1;
                Step(play, 2, () => gameplay.CurrentWave == 1);
                play.Seconds(2.1f);
                Enemy target = Enemies().OrderBy(enemy => (enemy.WorldTranslation - player.WorldTranslation).Length()).First();

                Assert.Equal(FireMode.Pistol, player.Weapon.FireMode);
                // Each step aims again with Turn and fires, for at most 600 steps, and stops as
                // soon as one of the four enemies is dead.
                for (int i = 0; i < 600 && gameplay.AliveEnemies == 4; i++)
                {
                    Play.Hold(Vector2.Zero, new Vector2(Turn(target.WorldTranslation), 0), 0, 1);
                    play.Step();
                }

                Assert.Equal(3, gameplay.AliveEnemies);
                int score = MyGameCore.GameManager.Score.CurrentScore;
                Assert.InRange(score, 200, 300);
                // The controls are released before the printed score is checked as quoted text.
                Play.Release();
                play.Seconds(0.3f);
                Assert.Contains("\"" + score + "\" at", frames.Last);
                Assert.Contains("\"1 / 10\" at", frames.Last);
            }
        }

        /// <summary>
        /// Each enemy colour killed beside the player drops its powerup onto the player, and Drop
        /// checks that every pickup adds 50 points.
        /// </summary>
        [Fact]
        public void EachPowerupADyingEnemyDropsAppliesWhenTouchedAndScoresFifty()
        {
            using (Play play = new Play())
            {
                GameplayScreen gameplay = StartLevel(play);
                LocalPlayer player = gameplay.Player1;
                Weapon weapon = player.Weapon;
                // After 50 damage, the green powerup brings the player's health to 75.
                player.TakeDamage(50);
                Drop(play, EnemyType.A_Green);
                Assert.Equal(75, player.Health);

                // Repairing 100 points of base health at the centre spends 100 repair energy, so
                // the yellow powerup shows as energy rising from 300 to 400.
                gameplay.PlayerBase.Damage(100);
                Walk(play, Vector3.Zero, 1, 3, () => gameplay.PlayerBase.Health == gameplay.PlayerBase.MaxHealth);
                Play.Release();
                Assert.Equal(300, player.RepairEnergy, 2);
                Drop(play, EnemyType.B_Yellow);
                Assert.Equal(400, player.RepairEnergy, 2);
                // The aqua powerup doubles the weapon's damage multiplier.
                Drop(play, EnemyType.D_Aqua);
                Assert.Equal(2, weapon.CurrentDamageMultiplier);

                bool machineGun = false;
                bool shotgun = false;
                // The blue powerup gives either the machine gun with 150 rounds or another mode
                // with 20. Up to 20 blue drops are tried until both the machine gun and the
                // shotgun have come up.
                for (int i = 0; i < 20 && !(machineGun && shotgun); i++)
                {
                    Drop(play, EnemyType.C_Blue);
                    Assert.Equal(weapon.FireMode == FireMode.MachineGun ? 150 : 20, weapon.AmmoRemaining);
                    machineGun |= weapon.FireMode == FireMode.MachineGun;
                    shotgun |= weapon.FireMode == FireMode.Shotgun;
                }
                Assert.True(machineGun && shotgun);
                // The red powerup makes the player invulnerable and fills health to 100.
                Drop(play, EnemyType.E_Red);
                Assert.True(player.IsInvulnerable);
                Assert.Equal(100, player.Health);

                // Out of ammo the weapon falls back to the pistol.
                FireMode limited = weapon.FireMode;
                int ammo = weapon.AmmoRemaining;
                // Two steps on the firing trigger use exactly one round, and firing then goes on
                // until the mode changes within 13 seconds.
                Play.Hold(Vector2.Zero, Vector2.Zero, 0, 1);
                play.Step(2);
                Assert.Equal(ammo - 1, weapon.AmmoRemaining);
                Step(play, 13, () => weapon.FireMode != limited);
                Assert.Equal(FireMode.Pistol, weapon.FireMode);
            }
        }

        /// <summary>
        /// The left trigger repairs nothing far from the base. Once the player walks into reach at
        /// the centre, the base goes from 300 back to its 500 maximum, at one repair energy per
        /// health point, so energy falls from 400 to 200.
        /// </summary>
        [Fact]
        public void TheLeftTriggerRepairsTheBaseOnlyWithinReachAndFromTheRepairEnergy()
        {
            using (Play play = new Play())
            {
                GameplayScreen gameplay = StartLevel(play);
                LocalPlayer player = gameplay.Player1;
                BaseStructure playerBase = gameplay.PlayerBase;
                playerBase.Damage(200);
                Assert.Equal(300, playerBase.Health);

                Play.Hold(Vector2.Zero, Vector2.Zero, 1, 0);
                play.Seconds(0.5f);
                Assert.Equal(300, playerBase.Health);
                Assert.Equal(400, player.RepairEnergy);

                Walk(play, Vector3.Zero, 1, 5, () => playerBase.Health == playerBase.MaxHealth);
                Assert.Equal(500, playerBase.Health);
                Assert.Equal(200, player.RepairEnergy, 2);
                // The walk stops the moment the base is full, so the player is still 2.5 to 4.5
                // units out when the repair completes.
                Assert.InRange(Flat(player.WorldTranslation).Length(), 2.5f, 4.5f);
                Assert.Equal(0, playerBase.Damage(50));
            }
        }

        /// <summary>
        /// Runs once in trial mode and once outside it. A dying major boss clears the whole wave
        /// and leaves no powerups, and it scores 6000. The boss-defeated image and the completed
        /// screen then appear. The save file keeps that score as the first area's best, and it
        /// unlocks the second area only outside trial.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void KillingTheBossWinsKeepsTheBestScoreAndUnlocksTheNextAreaUnlessInTrial(bool trial)
        {
            using (Play play = new Play())
            using (Frames frames = new Frames())
            {
                Guide.SimulateTrialMode = trial;
                GameplayScreen gameplay = StartLevel(play);
                Step(play, 2, () => gameplay.CurrentWave == 1);

                // The boss is added and stepped once before it starts dying, so it is among the
                // world's objects when its death is handled.
                Enemy boss = Enemy.Spawn(new Vector3(0, 3, 20), 1, EnemyType.MajorBoss, EnemySpawnType.Sky);
                GameCore.WorldManager.AddWorldObject(boss);
                play.Step();
                boss.StartDying();
                play.Step(2);
                Assert.Equal(0, gameplay.AliveEnemies);
                Assert.Empty(Enemies());
                Assert.Empty(GameCore.WorldManager.GetActiveObjects().OfType<Powerup>());
                int score = MyGameCore.GameManager.Score.CurrentScore;
                Assert.Equal(6000, score);

                play.Until<LevelOverScreen>(4);
                Assert.Contains("images/hud/bossDefeated", frames.All);
                play.Seconds(0.3f);
                Assert.Contains("\"Level Completed\"", frames.Last);
                Assert.Contains("\"Breecher's Island successfully defended\"", frames.Last);
                Assert.Contains("\"Score: 6000\"", frames.Last);
                // Reads the save file's XML directly; its levels element holds one child per area,
                // in area order.
                XElement[] levels = XDocument.Load(play.SaveFile).Root.Element("levels").Elements().ToArray();
                Assert.Equal(score, (int)levels[0].Element("bestScore"));
                Assert.Equal(!trial, (bool)levels[1].Element("unlocked"));

                play.Seconds(0.5f);
                play.Press(Buttons.A);
                play.Until<MainMenuScreen>(2);
            }
        }

        /// <summary>
        /// The level is lost either because the base is destroyed at once or because the player,
        /// left without input, is killed within 90 seconds. Both cases show the matching image and
        /// the lost screen, and both leave the save file's text unchanged.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ThePlayerShotDownOrTheBaseDestroyedLosesTheLevelAndSavesNothing(bool baseDestroyed)
        {
            using (Play play = new Play())
            using (Frames frames = new Frames())
            {
                Guide.SimulateTrialMode = false;
                GameplayScreen gameplay = StartLevel(play);
                // The save file is read once the level has started, so any later write would show
                // up as a difference.
                string saved = File.ReadAllText(play.SaveFile);
                if (baseDestroyed)
                    gameplay.PlayerBase.Damage(gameplay.PlayerBase.MaxHealth);

                Step(play, 90, () => gameplay.LevelEnding);
                Assert.Equal(baseDestroyed, gameplay.PlayerBase.BaseDestroyed);
                Assert.Equal(!baseDestroyed, gameplay.Player1.PlayerKilled);

                play.Until<LevelOverScreen>(4);
                Assert.Equal(GameResult.LevelLost, MyGameCore.GameManager.GameResult);
                Assert.Contains(baseDestroyed ? "images/hud/baseDestroyed" : "images/hud/playerDeath", frames.All);
                // A player who is shot down passes through low health first, so the low-health
                // image must also have been printed.
                if (!baseDestroyed)
                    Assert.Contains("images/hud/lowHealth", frames.All);
                play.Seconds(0.3f);
                Assert.Contains("\"Level Lost\"", frames.Last);
                Assert.Contains("\"You failed to defend the base\"", frames.Last);
                Assert.DoesNotContain("Score", frames.Last);
                Assert.Equal(saved, File.ReadAllText(play.SaveFile));

                play.Seconds(0.5f);
                play.Press(Buttons.A);
                play.Until<MainMenuScreen>(2);
            }
        }

        /// <summary>
        /// Taking the base under a quarter of its health shows a plume from two emitters attached
        /// to the base. After a repair the plume dies out and its emitter is reused, and a second
        /// fall under a quarter followed by destruction must still reach the lost screen.
        /// </summary>
        [Fact]
        public void TheBaseFallingUnderAQuarterAgainAfterItsPlumeWasReusedStillEndsInLevelLost()
        {
            using (Play play = new Play())
            using (Frames frames = new Frames())
            {
                GameplayScreen gameplay = StartLevel(play);
                BaseStructure playerBase = gameplay.PlayerBase;
                // Counts the emitters attached to the base among the world's active objects.
                Func<int> emitters = () => GameCore.WorldManager.GetActiveObjects().OfType<ParticleEmitter>().Count(emitter => emitter.AttachedTo == playerBase);
                // 400 damage leaves 100 of 500, which is under a quarter, so LowHealth turns on
                // along with the plume.
                playerBase.Damage(400);
                Step(play, 1, () => emitters() == 2);
                Assert.True(playerBase.LowHealth);
                playerBase.Repair(400);
                playerBase.EndRepair();
                // The plume's particles die out and its emitter goes back to the pool, where the
                // enemy's spawn effect takes it next.
                Step(play, 6, () => emitters() == 1);

                // This enemy's spawn effect picks up the pooled emitter. The base then falls under
                // a quarter again and is destroyed on the steps that follow.
                Enemy enemy = Enemy.Spawn(new Vector3(0, 3, 20), 1, EnemyType.A_Green, EnemySpawnType.Sky);
                GameCore.WorldManager.AddWorldObject(enemy);
                play.Step();
                playerBase.Damage(400);
                play.Step();
                playerBase.Damage(playerBase.MaxHealth);

                play.Until<LevelOverScreen>(8);
                play.Seconds(0.3f);
                Assert.Contains("\"Level Lost\"", frames.Last);
            }
        }

        /// <summary>
        /// From the start into the first area.
        /// </summary>
        private static GameplayScreen StartLevel(Play play)
        {
            play.ToMainMenu();
            play.Press(Buttons.A);
            play.Until<LevelSelectScreen>(2);
            play.Press(Buttons.A);
            return play.Until<GameplayScreen>(2);
        }

        /// <summary>
        /// Steps until the condition holds, at most the given seconds.
        /// </summary>
        private static void Step(Play play, float seconds, Func<bool> done)
        {
            // Runs at most seconds / Play.Frame steps and checks the condition before each one;
            // the last assert fails the test if the condition never held.
            for (int i = 0; i < seconds / Play.Frame && !done(); i++)
                play.Step();
            Assert.True(done());
        }

        /// <summary>
        /// Holds the left stick toward the target, and the left trigger as given, until done.
        /// </summary>
        private static void Walk(Play play, Vector3 target, float leftTrigger, float seconds, Func<bool> done)
        {
            LocalPlayer player = MyGameCore.GameManager.GameplayScreen.Player1;
            for (int i = 0; i < seconds / Play.Frame && !done(); i++)
            {
                // The way to the target, projected on the player's right and forward, becomes the
                // stick. For example, 3 units straight ahead gives (0, 3), scaled down to (0, 1),
                // while 0.5 units to the right gives (0.5, 0) and slows the approach near the
                // target.
                Vector3 way = target - player.WorldTranslation;
                Vector2 stick = new Vector2(Vector3.Dot(way, player.WorldTransform.Right), Vector3.Dot(way, player.WorldTransform.Forward));
                if (stick.LengthSquared() > 1)
                    stick = Vector2.Normalize(stick);
                Play.Hold(stick, Vector2.Zero, leftTrigger, 0);
                play.Step();
            }
            Assert.True(done());
        }

        /// <summary>
        /// The right stick's X that turns the camera's aim toward the target.
        /// </summary>
        private static float Turn(Vector3 target)
        {
            Camera camera = GameCore.ViewManager.Camera1;
            Vector3 to = target - camera.Position;
            Vector3 forward = camera.Forward;
            // This is the signed angle in the ground plane from the camera's forward to the
            // target, with the cross product's Y on the sine side. A positive angle lies on the
            // side that positive right stick X turns away from, as the -π/2 in the strafe test
            // shows.
            float left = (float)Math.Atan2(forward.Z * to.X - forward.X * to.Z, forward.X * to.X + forward.Z * to.Z);
            // The angle is negated and scaled by 20. So 0.025 radians gives -0.5, and anything
            // beyond 0.05 radians either way saturates at ±1.
            return MathHelper.Clamp(-left * 20, -1, 1);
        }

        /// <summary>
        /// An enemy of the type dies right by player one; its powerup falls on the player.
        /// Checks the pickup scores 50.
        /// </summary>
        private static void Drop(Play play, EnemyType type)
        {
            // The enemy is spawned 0.3 units to the player's right and starts dying at once, so
            // its powerup reaches the player within 0.3 seconds.
            Enemy enemy = Enemy.Spawn(MyGameCore.GameManager.GameplayScreen.Player1.WorldTranslation + Vector3.Right * 0.3f, 1, type, EnemySpawnType.Sky);
            GameCore.WorldManager.AddWorldObject(enemy);
            enemy.StartDying();
            int score = MyGameCore.GameManager.Score.CurrentScore;
            play.Seconds(0.3f);
            // The score must rise by exactly 50 over those 0.3 seconds, so the pickup is the only
            // thing scored in that time.
            Assert.Equal(score + 50, MyGameCore.GameManager.Score.CurrentScore);
        }

        private static Enemy[] Enemies()
        {
            return GameCore.WorldManager.GetActiveObjects().OfType<Enemy>().ToArray();
        }

        private static Vector3 Flat(Vector3 position)
        {
            // Dropping the height makes lengths measure distance from the vertical axis through
            // the arena's centre.
            return new Vector3(position.X, 0, position.Z);
        }
    }
}
