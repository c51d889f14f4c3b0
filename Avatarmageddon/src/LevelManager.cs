/*
 * Builds a fixed table of three levels in code and hands them out by 1-based number. Each level
 * holds arena settings and an ordered list of enemy waves. Initialize creates the list and fills
 * it once through InitLevelData, and LevelCount and GetLevel only read it afterwards, so both need
 * Initialize to have run first. Each wave is made from repeated Add calls, each giving an enemy
 * type, a spawn source, a count and a min/max speed pair. Within a level, wave start values never
 * decrease. MyGameCore creates this component and adds it to the game's Components.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ObdaRix;

namespace Avatarmageddon
{
    /// <summary>
    /// Manages all levels. All waves are setup within this manager.
    /// </summary>
    public class LevelManager : GameComponent
    {
        #region Fields

        // list of all levels the player can defend
        private List<Level> levels;

        #endregion

        #region Properties

        // returns the total number of levels in the game
        public int LevelCount
        {
            // The list exists only after Initialize, so reading this earlier dereferences a null
            // field. Once Initialize has run, the count is 3.
            get { return levels.Count; }
        }

        #endregion


        #region Constructor, Update and Draw

        /// <summary>
        /// Create level manager.
        /// </summary>
        public LevelManager()
            : base(GameCore.Game)
        {
        }
        
        /// <summary>
        /// Initializes manager.
        /// </summary>
        public override void Initialize()
        {
            // create list
            levels = new List<Level>();
            
            // add the level data
            InitLevelData();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns requested level.
        /// </summary>
        /// <param name="levelNumber">Level number (starting at 1)</param>
        /// <returns>Level information; null if invalid level requested.</returns>
        public Level GetLevel(int levelNumber)
        {
            // Accepts 1 through LevelCount. Zero, negatives and anything past the end fall through
            // to null rather than throwing; with three levels, GetLevel(0) and GetLevel(4) both
            // return null.
            if (levelNumber <= levels.Count && levelNumber > 0)
            {
                // Converts the 1-based level number to the list's 0-based index: level 1 reads
                // levels[0] and level 3 reads levels[2].
                return levels[levelNumber - 1];
            }
            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the data for each level in the game.
        /// </summary>
        private void InitLevelData()
        {
            // Reused for all three levels. Each new Level() starts a fresh object, so values set
            // for one level never carry into the next.
            Level level = null;
            // Reused for every wave. Each wave has to be passed to level.Waves.Add before this
            // variable is reassigned, or that wave's spawns never reach the level.
            Level.Wave wave = null;


            /*
             * The levels and enemy waves are set up in code. The general structure is:
             * 
             * level = new Level();
             * level.<various level state setup>
             * 
             * wave = new Level.Wave(elapsedTimeUntilStart);
             * wave.Add(EnemyType, SpawnType, NumberToSpawn, MinSpeed, MaxSpeed);  // repeatedly called
             * 
             * level.Waves.Add(<wave>);                                                        // repeateadly called
             * 
             * levels.Add(level);   // after all waves setup
             */

            // --- LEVEL 1 ---

            // level state
            level = new Level();
            // Taken from the list size before this level is added, which keeps it equal to the
            // number GetLevel expects. Here the list is empty, so this is 1, and the levels.Add at
            // the end of the block is what makes the next level 2. Moving a levels.Add call, or
            // adding a level out of order, would break that match.
            level.LevelNumber = levels.Count + 1;
            level.LevelName = "Breecher's Island";
            // CreateLocalPlayer in MyGameCore passes this position and StartDirection to the
            // player's Initialize when a level is current.
            level.StartPosition = new Vector3(10, 0, -13);
            level.StartDirection = new Vector3(0, 0, 1);
            // Arena radius (35.25) and base health (500) are the same in all three levels; only
            // the name, start position, environment and music change.
            level.ArenaRadius = 35.25f;
            level.BaseHealth = 500;
            level.Environment = EnvironmentType.Island;
            level.Music = "Music_Island";

            // wave 1
            wave = new Level.Wave(1);
            // Arguments are type, spawn source, count, then min and max speed; here 4 ground
            // enemies move at 0.5 to 1.0.
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 4, 0.5f, 1.0f);
            // The first wave starts at 1, and this level's later waves start at 20, 40, 70, 110,
            // 150, 200, 250, 300 and 350, so the gap between starts grows from 20 to 50.
            level.Waves.Add(wave);

            // wave 2
            wave = new Level.Wave(20);
            // In Score.EnemyKilled an A_Green is worth 100 base points, plus a bonus of 100 × (2 −
            // min(1, TimeAlive / 10)). A kill at TimeAlive 0 scores 300 in all, and one at
            // TimeAlive 10 or more scores 200.
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            // Sky is the only other spawn source used. In all three levels every B_Yellow, D_Aqua,
            // MinorBoss and MajorBoss comes from Sky, and every A_Green, C_Blue and E_Red from
            // Ground.
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 0.5f, 1.0f);
            level.Waves.Add(wave);

            // wave 3
            wave = new Level.Wave(40);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 0.5f, 1.0f);
            // Waves 1 to 5 of this level each keep the previous wave's types and add one more:
            // B_Yellow in wave 2, C_Blue here, D_Aqua in wave 4 and E_Red in wave 5.
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            level.Waves.Add(wave);

            // wave 4
            wave = new Level.Wave(70);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            // This type uses double the usual speeds, 1.0 to 2.0 against 0.5 to 1.0; levels
            // 2 and 3 keep the same doubling for it.
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 1, 1.0f, 2.0f);
            level.Waves.Add(wave);

            // wave 5
            wave = new Level.Wave(110);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 1, 1.0f, 2.0f);
            // Wave 5 has 2+2+2+1+1 = 8 enemies. Using Score's per-type values that is
            // 200+400+600+400+500 = 2100 base points before time bonuses.
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 1, 0.5f, 1.0f);
            level.Waves.Add(wave);

            // wave 6
            wave = new Level.Wave(150);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            // The level's first MinorBoss, worth 1000 base points in Score, takes the place of
            // D_Aqua and E_Red in this wave.
            wave.Add(EnemyType.MinorBoss, EnemySpawnType.Sky, 1, 0.5f, 1.0f);
            level.Waves.Add(wave);

            // wave 7
            wave = new Level.Wave(200);
            // This is the largest wave of level 1, with 4+4+2+2 = 12 enemies.
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 4, 0.5f, 1.0f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 4, 0.5f, 1.0f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 2, 1.0f, 2.0f);
            level.Waves.Add(wave);

            // wave 8
            wave = new Level.Wave(250);
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 4, 0.5f, 1.0f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            level.Waves.Add(wave);

            // wave 9
            wave = new Level.Wave(300);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 4, 0.5f, 1.0f);
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            // The second MinorBoss of the level comes in this 11-enemy wave.
            wave.Add(EnemyType.MinorBoss, EnemySpawnType.Sky, 1, 0.5f, 1.0f);
            level.Waves.Add(wave);

            // wave 10
            wave = new Level.Wave(350);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.5f, 1.0f);
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 1, 1.0f, 2.0f);
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 1, 0.5f, 1.0f);
            // The final wave holds the level's only MajorBoss, worth 2000 base points. Alongside
            // it is every other type except MinorBoss, 9 enemies in all.
            wave.Add(EnemyType.MajorBoss, EnemySpawnType.Sky, 1, 0.5f, 1.0f);
            level.Waves.Add(wave);

            // add to list
            levels.Add(level);


            // --- LEVEL 2 ---

            // level state
            level = new Level();
            // This is 2, because level 1 is already in the list.
            level.LevelNumber = levels.Count + 1;
            level.LevelName = "Dust Shard";
            level.StartPosition = new Vector3(-2, 0, -15);
            level.StartDirection = new Vector3(0, 0, 1);
            level.ArenaRadius = 35.25f;
            level.BaseHealth = 500;
            level.Environment = EnvironmentType.Desert;
            level.Music = "Music_Desert";

            // wave 1
            wave = new Level.Wave(1);
            // Level 2 raises every speed by half, to 0.75 to 1.5, compared with level 1.
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 4, 0.75f, 1.5f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.75f, 1.5f);
            // Unlike level 1, the first wave here already mixes three types, 8 enemies in total.
            level.Waves.Add(wave);

            // wave 2
            wave = new Level.Wave(30);
            // This level's waves start at 1, 30, 60, 90, 140, 180, 230, 260, 260 and 310.
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 4, 0.75f, 1.5f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 4, 0.75f, 1.5f);
            level.Waves.Add(wave);

            // wave 3
            wave = new Level.Wave(60);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 1, 0.75f, 1.5f);
            level.Waves.Add(wave);

            // wave 4
            wave = new Level.Wave(90);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 1, 1.5f, 3.0f);
            // The MinorBoss arrives in wave 4 here, two waves earlier than in level 1.
            wave.Add(EnemyType.MinorBoss, EnemySpawnType.Sky, 1, 0.75f, 1.5f);
            level.Waves.Add(wave);

            // wave 5
            wave = new Level.Wave(140);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 4, 0.75f, 1.5f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 1, 1.5f, 3.0f);
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 1, 0.75f, 1.5f);
            level.Waves.Add(wave);

            // wave 6
            wave = new Level.Wave(180);
            // Wave 6 holds only the two highest-scoring regular types. Their base points are 4×400
            // + 4×500 = 3600.
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 4, 1.5f, 3.0f);
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 4, 0.75f, 1.5f);
            level.Waves.Add(wave);

            // wave 7
            wave = new Level.Wave(230);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 4, 0.75f, 1.5f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 4, 0.75f, 1.5f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 4, 0.75f, 1.5f);
            level.Waves.Add(wave);

            // wave 8
            wave = new Level.Wave(260);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 2, 1.5f, 3.0f);
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 2, 0.75f, 1.5f);
            level.Waves.Add(wave);

            // wave 9
            wave = new Level.Wave(260);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 1, 1.5f, 3.0f);
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 1, 0.75f, 1.5f);
            // Two MinorBosses appear at once here, against at most one per wave in level 1.
            wave.Add(EnemyType.MinorBoss, EnemySpawnType.Sky, 2, 0.75f, 1.5f);
            level.Waves.Add(wave);

            // wave 10
            wave = new Level.Wave(310);
            // This is the largest wave in any level, 8+2+2+1 = 13 enemies, which stays under the
            // Enemy pool size of 16 set in MyGameCore.
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 8, 0.75f, 1.5f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 2, 0.75f, 1.5f);
            wave.Add(EnemyType.MajorBoss, EnemySpawnType.Sky, 1, 0.75f, 1.5f);
            level.Waves.Add(wave);

            // add to list
            levels.Add(level);


            // --- LEVEL 3 ---

            // level state
            level = new Level();
            // This is 3, as levels 1 and 2 are already added.
            level.LevelNumber = levels.Count + 1;
            level.LevelName = "White Saddle";
            level.StartPosition = new Vector3(3, 0, -15);
            level.StartDirection = new Vector3(0, 0, 1);
            level.ArenaRadius = 35.25f;
            level.BaseHealth = 500;
            level.Environment = EnvironmentType.Snow;
            level.Music = "Music_Snow";

            // wave 1
            wave = new Level.Wave(1);
            // Level 3 doubles level 1's speeds, to 1 to 2.
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 4, 1f, 2f);
            // The opening wave uses only Ground spawns.
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 4, 1f, 2f);
            level.Waves.Add(wave);

            // wave 2
            wave = new Level.Wave(30);
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 2, 1f, 2f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 1f, 2f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 1f, 2f);
            // As in level 2, a MinorBoss appears early, here in wave 2.
            wave.Add(EnemyType.MinorBoss, EnemySpawnType.Sky, 1, 1f, 2f);
            level.Waves.Add(wave);

            // wave 3
            wave = new Level.Wave(60);
            // A single wave of 12 enemies at 4 to 8, far faster than in the other waves.
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 12, 4f, 8f);
            level.Waves.Add(wave);

            // wave 4
            wave = new Level.Wave(80);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 4, 1f, 2f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 1f, 2f);
            // D_Aqua keeps the level 1 and 2 pattern at 2 to 4, double this level's base of 1 to
            // 2.
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 2, 2f, 4f);
            level.Waves.Add(wave);

            // wave 5
            wave = new Level.Wave(120);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 2, 1f, 2f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 1f, 2f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 1f, 2f);
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 2, 2f, 4f);
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 2, 1f, 2f);
            level.Waves.Add(wave);

            // wave 6
            wave = new Level.Wave(170);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 4, 1f, 2f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 1f, 2f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 1f, 2f);
            wave.Add(EnemyType.MinorBoss, EnemySpawnType.Sky, 2, 1f, 2f);
            level.Waves.Add(wave);

            // wave 7
            wave = new Level.Wave(220);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 4, 1f, 2f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 4, 1f, 2f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 4, 1f, 2f);
            level.Waves.Add(wave);

            // wave 8
            wave = new Level.Wave(270);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 2, 1f, 2f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 1f, 2f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 1f, 2f);
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 2, 2f, 4f);
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 2, 1f, 2f);
            level.Waves.Add(wave);

            // wave 9
            wave = new Level.Wave(320);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 2, 1f, 2f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 1f, 2f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 1f, 2f);
            // Four MinorBosses in one wave make 4000 base points by Score's table.
            wave.Add(EnemyType.MinorBoss, EnemySpawnType.Sky, 4, 1f, 2f);
            level.Waves.Add(wave);

            // wave 10
            wave = new Level.Wave(370);
            wave.Add(EnemyType.A_Green, EnemySpawnType.Ground, 4, 1f, 2f);
            wave.Add(EnemyType.B_Yellow, EnemySpawnType.Sky, 2, 1f, 2f);
            wave.Add(EnemyType.C_Blue, EnemySpawnType.Ground, 2, 1f, 2f);
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 2, 2f, 4f);
            wave.Add(EnemyType.E_Red, EnemySpawnType.Ground, 2, 1f, 2f);
            level.Waves.Add(wave);

            // wave 11
            wave = new Level.Wave(420);
            // Even faster for this type in the closing wave, 3 to 6, twice its usual 2 to 4 on this
            // level.
            wave.Add(EnemyType.D_Aqua, EnemySpawnType.Sky, 2, 3f, 6f);
            // Wave 11 gives level 3 one more wave than levels 1 and 2 have.
            wave.Add(EnemyType.MinorBoss, EnemySpawnType.Sky, 2, 1f, 2f);
            // The MajorBoss moves at 2 to 4 here, double this level's base, while levels 1 and 2
            // give it their base speed.
            wave.Add(EnemyType.MajorBoss, EnemySpawnType.Sky, 1, 2f, 4f);
            level.Waves.Add(wave);

            // add to list
            levels.Add(level);

        }

        #endregion

    }
}
