/*
 * Holds the data for one level: arena radius, base health, environment, music, start pose and an
 * ordered list of enemy waves. A Wave holds a start time and elements, and each element gives an
 * enemy type, spawn type, count and speed range. GameplayScreen reads the waves in order by index.
 * The setters are internal, so only this assembly fills in levels.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ObdaRix_Data;

namespace Avatarmageddon
{
    public class Level
    {
        public class Wave
        {
            /// <summary>
            /// GameplayScreen spawns a negative value when no enemies are alive and a positive
            /// value once its level timer reaches it.
            /// </summary>
            public float startTime;
            public List<WaveElement> elements = new List<WaveElement>();

            public Wave(float _startTime)
            {
                startTime = _startTime;
            }

            public void Add(EnemyType _enemyType, EnemySpawnType _spawnType, int _enemyCount, float minSpeed, float maxSpeed)
            {
                elements.Add(new WaveElement(_enemyType, _spawnType, _enemyCount, minSpeed, maxSpeed));
            }

            public struct WaveElement
            {
                public EnemyType enemyType;
                public EnemySpawnType spawnType;
                public int enemyCount;
                /// <summary>
                /// GameplayScreen draws one speed from this range for each enemy it spawns.
                /// </summary>
                public PositiveRange speed;

                public WaveElement(EnemyType _enemyType, EnemySpawnType _spawnType, int _enemyCount, float minSpeed, float maxSpeed)
                {
                    enemyType = _enemyType;
                    enemyCount = _enemyCount;
                    spawnType = _spawnType;
                    // Built from the minimum and maximum speeds passed to the constructor.
                    speed = new PositiveRange(minSpeed, maxSpeed);
                }
            }
        }

        public int LevelNumber { get; internal set; }

        public string LevelName { get; internal set; }

        public Vector3 StartPosition { get; internal set; }
        public Vector3 StartDirection { get; internal set; }

        /// <summary>
        /// Used both as the game area's radius and as the circle that enemies spawn on.
        /// </summary>
        public float ArenaRadius { get; internal set; }
        public int BaseHealth { get; internal set; }

        public List<Wave> Waves { get; internal set; }

        public EnvironmentType Environment { get; internal set; }

        public string Music { get; internal set; }

        public Level()
        {
            Waves = new List<Wave>();
        }
    };
}
