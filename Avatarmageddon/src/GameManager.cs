/*
 * Holds the shared gameplay state: the environment, game area, stats, score, current level number
 * and result of the current game, plus fixed palette colors read by screens. Initialize creates
 * these objects, starts at level 1 and calls Reset, which returns the result to InProgress and
 * clears the score. Update advances the environment and score only while a gameplay screen exists
 * and the result is still InProgress, so setting GameResult to anything else halts them.
 * Preferences pass through GameStats: SavePreferences stores and saves them, and LoadPreferences
 * pushes the volumes to the sound manager.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ObdaRix;
using ObdaRix.Screen;
using ObdaRix.Sound;
#endregion

namespace Avatarmageddon
{
    // manages gameplay, which is a simple state machine
    public class GameManager : GameComponent
    {
        private Environment environment;
        private GameArea gameArea;
        private GameStats gameStats;

        // current game result
        private GameResult gameResult;

        private Score score;

        // current level stuff
        private int currentLevel;
        /// <summary>
        /// Looked up through the level manager on every read, so a new CurrentLevelNumber changes
        /// what this returns at once.
        /// </summary>
        public Level CurrentLevel
        {
            get
            {
                return MyGameCore.LevelManager.GetLevel(currentLevel);
            }
        }

        public int CurrentLevelNumber
        {
            get
            {
                return currentLevel;
            }
            set
            {
                currentLevel = value;
            }
        }

        // current game mode
        public PlayMode PlayMode
        {
            // The mode is kept in GameStats rather than in this class.
            get
            {
                return gameStats.CurrentGameMode;
            }
            set
            {
                gameStats.CurrentGameMode = value;
            }
        }

        // simple property access for all the things
        public Environment Environment
        {
            get
            {
                return environment;
            }
        }

        public GameArea GameArea
        {
            get
            {
                return gameArea;
            }
        }

        public GameStats GameStats
        {
            get
            {
                return gameStats;
            }
        }

        /// <summary>
        /// Setting anything other than InProgress stops the environment and score updates in Update
        /// until Reset sets it back.
        /// </summary>
        public GameResult GameResult
        {
            get
            {
                return gameResult;
            }
            set
            {
                gameResult = value;
            }
        }

        /// <summary>
        /// Null when the screen manager has no gameplay screen, or when the one it has is not a
        /// GameplayScreen.
        /// </summary>
        public GameplayScreen GameplayScreen
        {
            get
            {
                GameScreen gameplayScreen = GameCore.ScreenManager.GameplayScreen;
                return gameplayScreen == null ? null : gameplayScreen as GameplayScreen;
            }
        }

        public Score Score
        {
            get
            {
                return score;
            }
        }

        // colors
        public Color ColorRed
        {
            get
            {
                return COLOR_RED;
            }
        }
        
        public Color ColorBlue
        {
            get
            {
                return COLOR_BLUE;
            }
        }

        public Color ColorYellow
        {
            get
            {
                return COLOR_YELLOW;
            }
        }

        public Color ColorGreen
        {
            get
            {
                return COLOR_GREEN;
            }
        }
        
        public Color ColorPurple
        {
            get
            {
                return COLOR_PURPLE;
            }
        }

        public Color ColorWhite
        {
            get
            {
                return COLOR_WHITE;
            }
        }

        public Color ColorAqua
        {
            get
            {
                return COLOR_AQUA;
            }
        }

        public Color ColorBrown
        {
            get
            {
                return COLOR_BROWN;
            }
        }

        /// <summary>
        /// Fixed RGB colors, exposed through the color properties above. They are readonly instance
        /// fields, so each GameManager has its own copies.
        /// </summary>
        private readonly Color COLOR_RED = new Color(154, 24, 24);
        private readonly Color COLOR_BLUE = new Color(31, 90, 199);
        private readonly Color COLOR_YELLOW = new Color(202, 198, 28);
        private readonly Color COLOR_GREEN = new Color(39, 199, 31);
        private readonly Color COLOR_BROWN = new Color(145, 133, 111);
        private readonly Color COLOR_PURPLE = new Color(142, 22, 156);
        private readonly Color COLOR_WHITE = new Color(221, 223, 227);
        private readonly Color COLOR_AQUA = new Color(23, 155, 149);


        public GameManager() : base(GameCore.Game) { }

        /// <summary>
        /// The shared objects are created before Reset runs, because Reset calls score.Reset and
        /// needs the score to exist.
        /// </summary>
        public override void Initialize()
        {
            environment = new Environment();
            gameStats = new GameStats();
            gameArea = new GameArea();
            score = new Score();

            // start with the first level, menus can change this later
            currentLevel = 1;

            Reset();
        }

        /// <summary>
        /// Called by Initialize and callable again between games. It leaves the level number,
        /// stats, game area and environment as they are.
        /// </summary>
        public void Reset()
        {
            // start with "in progress" result so nothing bad happens
            gameResult = GameResult.InProgress;
            score.Reset();
        }

        public override void Update(GameTime gameTime)
        {
            // only update while there's a gameplay screen and the game's in progress
            if (GameplayScreen != null && gameResult == GameResult.InProgress)
            {
                // The environment is updated before the score each frame.
                environment.Update();
                score.Update(gameTime);
            }
        }

        /// <summary>
        /// Writes all five values into GameStats and then calls SaveData, so the save includes
        /// them. The sound manager's current volumes are not touched here.
        /// </summary>
        public void SavePreferences(float sound, float music, bool invertY, float lookX, float lookY)
        {
            MyGameCore.GameManager.GameStats.PreferenceSoundVolume = sound;
            MyGameCore.GameManager.GameStats.PreferenceMusicVolume = music;

            MyGameCore.GameManager.GameStats.PreferenceInvertYAxis = invertY;
            MyGameCore.GameManager.GameStats.PreferenceLookXSensitivity = lookX;
            MyGameCore.GameManager.GameStats.PreferenceLookYSensitivity = lookY;

            MyGameCore.GameManager.GameStats.SaveData();
        }

        /// <summary>
        /// Only the two volumes are applied here; the invert and look settings stay in GameStats.
        /// This must run after GameStats.LoadData for the loaded values to take effect.
        /// </summary>
        public void LoadPreferences()
        {
            GameCore.SoundManager.SoundVolume = MyGameCore.GameManager.GameStats.PreferenceSoundVolume;
            GameCore.SoundManager.MusicVolume = MyGameCore.GameManager.GameStats.PreferenceMusicVolume;
        }
    }
}
