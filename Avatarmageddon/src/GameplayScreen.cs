/*
 * Runs one level from loading to the handoff to the level-over screen. LoadContent saves stats and
 * starts the current level: per-level fields are reset, then the game area, environment, base and
 * local player are built, and the state moves to Playing. Each active, unpaused Update advances
 * the spawn timer, spawns any wave that is due and checks the end conditions. Once the game result
 * leaves InProgress, FinishLevel records stats on a win, resets the HUD and environment, clears
 * the world and pushes LevelOverScreen. EnemyKilled keeps the alive list current and starts the
 * end countdown when the boss dies.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Input;
using ObdaRix.Screen;
using ObdaRix.World;
using ObdaRix_Data;

namespace Avatarmageddon
{
	public class GameplayScreen : GameScreen
	{
        /// <summary>
        /// The number of seconds an end condition must keep holding before a result is set.
        /// </summary>
        const float LEVEL_END_TIME = 3f;
        /// <summary>
        /// Limits the random angles tried for each enemy's spawn point.
        /// </summary>
        const int MAX_SPAWN_TRIES = 100;

        /// <summary>
        /// Update only does work in Playing; Loading and Finishing do nothing.
        /// </summary>
        enum LevelState
        {
            Loading,
            Playing,
            Finishing
        }

        LevelState levelState;
        HUD hud;

        /// <summary>
        /// Seconds spent in Playing since the level loaded, compared with each wave's startTime.
        /// </summary>
        float spawnTimer;
        /// <summary>
        /// The index of the next wave to spawn; it equals Waves.Count once every wave has spawned.
        /// </summary>
        int currentWave;

        /// <summary>
        /// Grows only while an end condition holds.
        /// </summary>
        float levelEndTime;
        bool levelEnding;
        bool bossDefeated;

        /// <summary>
        /// Enemies that were spawned and not yet reported killed. Wave triggers and spawn spacing
        /// depend on this list.
        /// </summary>
        List<Enemy> aliveEnemies;

        LocalPlayer localPlayer;
        BaseStructure baseStructure;

        public HUD HUD { get { return hud; } }
        public Level CurrentLevel { get { return MyGameCore.GameManager.CurrentLevel; } }
        public int CurrentLevelNumber { get { return MyGameCore.GameManager.CurrentLevelNumber; } }

        public bool LevelEnding { get { return levelEnding; } }
        public bool BossDefeated { get { return bossDefeated; } }

        public int CurrentWave { get { return currentWave; } }
        /// <summary>
        /// Returns 0 when there is no current level.
        /// </summary>
        public int TotalWaves { get { if (CurrentLevel != null) { return CurrentLevel.Waves.Count; } return 0; } }

        public int AliveEnemies { get { return aliveEnemies.Count; } }

        public BaseStructure PlayerBase { get { return baseStructure; } }
        public LocalPlayer Player1 { get { return localPlayer; } }

        public GameplayScreen()
            : base(ScreenType.Gameplay, ScreenAlphaType.Opaque)
        {

        }

		public override void Initialize()
		{
			hud = new HUD(this);

			aliveEnemies = new List<Enemy>(32);
			
			levelState = LevelState.Loading;

            // Unsubscribed in OnDestroy.
            GameCore.PauseStateChange += OnPauseStateChange;
		}

        public override void OnDestroy()
        {
            GameCore.WorldManager.ClearWorld();
            GameCore.SoundManager.StopAll();
            MyGameCore.GameManager.Reset();

            GameCore.PauseStateChange -= OnPauseStateChange;
        }

        /// <summary>
        /// Returning to InGame reactivates whatever world is current, but pausing deactivates it
        /// only when that world is named "default".
        /// </summary>
        public void OnPauseStateChange(object sender, EventArgs e)
        {
            if (GameCore.PauseState == PauseState.InGame)
            {
                GameCore.WorldManager.IsCurrentWorldActive = true;
            }
            else
            {
                if (GameCore.WorldManager.CurrentWorldName == "default")
                {
                    GameCore.WorldManager.IsCurrentWorldActive = false;
                }
            }
        }

        public override void LoadContent()
		{
            // Stats are saved before the level starts; the HUD update afterwards reflects the new
            // level.
            MyGameCore.GameManager.GameStats.SaveData();

			StartCurrentLevel();

            hud.Update();
		}

        public void StartCurrentLevel()
        {
            // If the level number is past LevelCount, nothing loads and the state stays at
            // Loading, so Update does nothing.
            if (MyGameCore.GameManager.CurrentLevelNumber <= MyGameCore.LevelManager.LevelCount)
            {
                LoadLevel(CurrentLevel);
            }
        }

        /// <summary>
        /// The game area is set before the environment because the terrain collider and the arena
        /// read its radius. The base is created before the player, which is given it, and
        /// PostLocalPlayerCreate comes after the player because the weather uses Player1.
        /// </summary>
        private void LoadLevel(Level level)
        {
            levelState = LevelState.Loading;

            // Clears the world and resets GameManager before anything new is added.
            ResetLevelFields();

            MyGameCore.GameManager.GameArea.SetArea(Vector3.Zero, level.ArenaRadius);

            MyGameCore.GameManager.Environment.CreateEnvironment(level.Environment);

            CreateBase(level.BaseHealth);
            localPlayer = GameCore.WorldManager.CreateLocalPlayer() as LocalPlayer;
            localPlayer.PlayerBase = baseStructure;
            MyGameCore.GameManager.Environment.PostLocalPlayerCreate();

            GameCore.SoundManager.PlayMusic(level.Music);

            hud.LoadObjects();

            levelState = LevelState.Playing;
        }

        private void ResetLevelFields()
        {
            GameCore.WorldManager.ClearWorld();
            GameCore.WorldManager.IsCurrentWorldActive = true;
            spawnTimer = 0;
            currentWave = 0;
            levelEndTime = 0;
            levelEnding = false;
            bossDefeated = false;

            aliveEnemies.Clear();

            localPlayer = null;
            baseStructure = null;

            MyGameCore.GameManager.Reset();
        }

        private void CreateBase(int baseHealth)
        {
            baseStructure = GameCore.PoolManager.Get<BaseStructure>();
            baseStructure.Initialize(baseHealth);

            GameCore.WorldManager.AddWorldObject(baseStructure);
        }

		public override void Update(Microsoft.Xna.Framework.GameTime gameTime, ScreenState bestAvailableState)
		{
			base.Update(gameTime, bestAvailableState);

			// don't update world if game is paused
			if( bestAvailableState != ScreenState.VisibleAndActive || GameCore.PauseState != PauseState.InGame )
				return;

            hud.Update();

			switch (levelState)
			{
                case LevelState.Loading:
                break;

                case LevelState.Playing:

                    // The timer advances before spawning, so a wave that becomes due this frame
                    // spawns this frame.
                    spawnTimer += gameTime.GetElapsedSeconds();
    
        			UpdateEnemySpawning(gameTime);
                    UpdateGameResult(gameTime);
        
    				// Checked after UpdateGameResult, so a result set this frame finishes the
    				// level in the same frame.
    				if (MyGameCore.GameManager.GameResult != GameResult.InProgress )
                    {
        				FinishLevel();
                    }
				break;

                case LevelState.Finishing:
                break;
			}
		}

        /// <summary>
        /// Called from Update and from EnemyKilled. Once a result is set, the outer check stops any
        /// further change.
        /// </summary>
        private void UpdateGameResult(GameTime gameTime)
        {
            if (MyGameCore.GameManager.GameResult == GameResult.InProgress)
            {
				// Check win/lose conditions
				if (IsLevelEndCondition())
				{
                    levelEnding = true;
                    levelEndTime += gameTime.GetElapsedSeconds();
                    if (levelEndTime >= LEVEL_END_TIME)
                    {
                        // A defeated boss wins even if the player or base is also gone in the same
                        // window; without it the level is lost.
                        MyGameCore.GameManager.GameResult = bossDefeated ? GameResult.LevelWon : GameResult.LevelLost;
					}
				}
            }
        }

        private bool IsLevelEndCondition()
        {
            return bossDefeated ||
                   localPlayer.PlayerKilled ||
                   baseStructure.BaseDestroyed;
        }

        private void FinishLevel()
        {
            // Moving to Finishing stops Update from calling this again.
            levelState = LevelState.Finishing;

            GameResult gameResult = MyGameCore.GameManager.GameResult;
            GameStats gameStats = MyGameCore.GameManager.GameStats;
            Score score = MyGameCore.GameManager.Score;

            if (gameResult == GameResult.LevelWon)
            {
                // The next level is not unlocked in trial mode, and the stats are saved only on a
                // win.
                if (!Utils.IsTrialMode()) { gameStats.UnlockLevel(CurrentLevelNumber + 1); }
                gameStats.SetLevelStats(CurrentLevelNumber, score.CurrentScore);
                gameStats.SaveData();
            }

            hud.Reset();
            MyGameCore.GameManager.Environment.Reset();

            GameCore.WorldManager.ClearWorld();

            GameCore.ScreenManager.AddScreen(new LevelOverScreen());
        }

		public void EnemyKilled(Enemy enemy)
		{
            // Once the boss is down or the countdown has started, later reports change neither the
            // list nor the score.
            if (LevelEnding || bossDefeated)
                return;

			aliveEnemies.Remove(enemy);
            MyGameCore.GameManager.Score.EnemyKilled(enemy);

            if (enemy.EnemyType == EnemyType.MajorBoss)
            {
                bossDefeated = true;
                // Every other enemy is told to die and the list is emptied, leaving only the boss
                // condition to end the level.
                foreach (Enemy remainingEnemy in aliveEnemies)
                {
                    remainingEnemy.StartDying();
                }
                aliveEnemies.Clear();
            }

            // Checked at once so the end countdown starts from this kill.
            UpdateGameResult(GameCore.GameTime);
		}

		private void UpdateEnemySpawning(GameTime gameTime)
		{
			Level level = CurrentLevel;
			// Nothing spawns once currentWave reaches the wave count.
			if ( level.Waves.Count > currentWave )
			{
				Level.Wave wave = level.Waves[ currentWave ];

				// Once the field is clear after the first wave, the timer jumps to one second
				// before a timed wave. For example, a timer of 12 and a startTime of 30 becomes
				// 29, so the wave spawns a second later.
				if( aliveEnemies.Count == 0 && wave.startTime > 0.0f && currentWave != 0 )
				{
					spawnTimer = Math.Max(spawnTimer, wave.startTime - 1);
				}

				// A negative startTime waits for an empty field, and a positive one waits for the
				// timer. A startTime of exactly zero matches neither branch, so that wave and
				// every later one never spawn.
				if ( (wave.startTime < 0.0f && aliveEnemies.Count == 0) ||
				     (wave.startTime > 0.0f && spawnTimer >= wave.startTime) )
				{
					SpawnWave(level.Waves[currentWave]);
					// At most one wave spawns per frame.
					currentWave++;
				}
			}
		}

		private void SpawnWave(Level.Wave wave)
		{
            foreach (Level.Wave.WaveElement waveElement in wave.elements)
			{
                for (int i = 0; i < waveElement.enemyCount; i++)
				{
					SpawnEnemy(waveElement.enemyType, waveElement.spawnType, waveElement.speed);
				}
			}
		}

        private void SpawnEnemy(EnemyType enemyType, EnemySpawnType spawnType, PositiveRange speed)
        {
            float enemySize = Enemy.GetSize(enemyType);
            // Pulls the spawn circle in by half the enemy's size. For example, size 2 in a radius
            // 20 arena gives a circle of radius 19 and a height of 1.5.
            float arenaRad = CurrentLevel.ArenaRadius - (enemySize * 0.5f);
            Vector3 pos = Vector3.Zero;

            // Tries random angles until the point is at least 5 units, measured on the XZ plane,
            // from every living enemy. If MAX_SPAWN_TRIES angles find no such point, the last one is taken.
            int tries = 0;
            do
            {
                float angle = (float)GameCore.Random.NextDouble() * MathHelper.TwoPi;
                pos = new Vector3(arenaRad * (float)Math.Cos(angle), (enemySize * 0.5f) + 0.5f, arenaRad * (float)Math.Sin(angle));
            } while (IsTooCloseToAliveEnemy(ref pos) && ++tries < MAX_SPAWN_TRIES);

            Enemy enemy = Enemy.Spawn(pos, speed.Next(), enemyType, spawnType);

            // A null enemy is skipped and does not count as alive.
            if (enemy != null)
            {
                GameCore.WorldManager.AddWorldObject(enemy);
                aliveEnemies.Add(enemy);
            }
        }

        private bool IsTooCloseToAliveEnemy(ref Vector3 pos)
        {
            foreach(Enemy enemy in aliveEnemies)
            {
                Vector3 ePos = enemy.WorldTranslation;
                // Compares the squared XZ distance with 25, which is 5 squared, so no square root
                // is needed and height is ignored.
                if ((ePos.X - pos.X) * (ePos.X - pos.X) + (ePos.Z - pos.Z) * (ePos.Z - pos.Z) < 25)
                    return true;
            }

            return false;
        }

		public override void HandleInput()
		{
			InputManager input = GameCore.InputManager;

			if( input.PauseGame )
			{
				// The pause screen is pushed on top; the Update guard stops world updates while
				// the pause state is not InGame.
				GameCore.ScreenManager.AddScreen(new PauseScreen());
			}
		}

        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
		{
            // The HUD is drawn only while Playing.
            if (levelState == LevelState.Playing)
                hud.Draw();
		}
	}
}
