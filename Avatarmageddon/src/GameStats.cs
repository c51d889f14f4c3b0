/*
 * Keeps the player's persistent data: per-level best scores and unlock flags, preferences, and the
 * current play mode, all held in one GameStatsData that is serialized as XML into a storage
 * container. A caller sets StorageDevice, using AskForStorageDevice to know when. LoadData then
 * either deserializes the save file or builds fresh data from the LevelManager and writes it, and
 * SaveData writes the data back. The level methods take 1-based level numbers that index
 * data.levels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace Avatarmageddon
{
    public class GameStats
    {
        #region Member classes

        /// <summary>
        /// The public fields and the public parameterless constructor are what XmlSerializer needs
        /// to write and read this class.
        /// </summary>
        public class LevelStatsData
        {
            public int levelNumber;
            public string levelName;

            public int bestScore;

            public bool unlocked;

            public LevelStatsData()
            {
                levelNumber = 1;
                levelName = "";
                bestScore = 0;
                unlocked = false;
            }
        }

        /// <summary>
        /// XmlSerializer runs this constructor before reading, so fields missing from a loaded file
        /// keep these defaults.
        /// </summary>
        public class GamePreferencesData
        {
            public float soundVolume;
            public float musicVolume;

            public float lookXSensitivity;
            public float lookYSensitivity;

            public bool invertYAxis;

            public GamePreferencesData()
            {
                soundVolume = 1f;
                musicVolume = 0.7f;

                lookXSensitivity = 0.5f;
                lookYSensitivity = 0.5f;

                invertYAxis = false;
            }
        }

        /// <summary>
        /// The root object written to and read from the save file, so currentMode is saved along
        /// with the levels and preferences.
        /// </summary>
        public class GameStatsData
        {
            public List<LevelStatsData> levels;

            // current game data
            public PlayMode currentMode;
            public GamePreferencesData gamePreferences;

            public GameStatsData()
            {
                levels = new List<LevelStatsData>();
                gamePreferences = new GamePreferencesData();

                ResetCurrentGameData();
            }

            public void ResetCurrentGameData()
            {
                // game mode
                currentMode = PlayMode.OnePlayer;
            }
        }
        #endregion


        #region Fields

        /// <summary>
        /// LoadData replaces this object completely on a successful read.
        /// </summary>
        GameStatsData data = new GameStatsData();

        // manages save game data
        StorageDevice storageDevice;
        /// <summary>
        /// The StorageDevice setter sets this to true even when given null, so choosing no device
        /// stops further prompts.
        /// </summary>
        bool hasDoneDeviceSelection;

        string saveFileName;

        #endregion


        public bool AskForStorageDevice
        {
            // True before any selection is made, or when the chosen device has been disconnected.
            // For example, after StorageDevice is set to null, this becomes false.
            get { return (storageDevice == null && !hasDoneDeviceSelection) || (storageDevice != null && !storageDevice.IsConnected); }
        }

        public StorageDevice StorageDevice
        { 
            get { return storageDevice; } 
            set { storageDevice = value; hasDoneDeviceSelection = true; } 
        }

        public int LevelCount
        {
            get { return data.levels.Count; }
        }

        public PlayMode CurrentGameMode
        {
            get { return data.currentMode; }
            set { data.currentMode = value; }
        }

        public float PreferenceSoundVolume
        {
            get { return data.gamePreferences.soundVolume; }
            set { data.gamePreferences.soundVolume = value; }
        }

        public float PreferenceMusicVolume
        {
            get { return data.gamePreferences.musicVolume; }
            set { data.gamePreferences.musicVolume = value; }
        }

        public float PreferenceLookXSensitivity
        {
            get { return data.gamePreferences.lookXSensitivity; }
            // Clamped to [0,1], so 1.3 is stored as 1. Values that come from a loaded file are not
            // clamped.
            set { data.gamePreferences.lookXSensitivity = MathHelper.Clamp(value, 0f, 1f); }
        }

        public float PreferenceLookYSensitivity
        {
            get { return data.gamePreferences.lookYSensitivity; }
            set { data.gamePreferences.lookYSensitivity = MathHelper.Clamp(value, 0f, 1f); }
        }

        public bool PreferenceInvertYAxis
        {
            get { return data.gamePreferences.invertYAxis; }
            set { data.gamePreferences.invertYAxis = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GameStats()
        { }

        /// <summary>
        /// Adds one entry for each level from 1 to the LevelManager's LevelCount, copying its
        /// number and name. Only level 1 is unlocked, and the entries are appended to the current
        /// list.
        /// </summary>
        private void CreateNewData()
        {
            // get level manager
            LevelManager levelManager = MyGameCore.LevelManager;

            ResetCurrentGameData();

            // update preferences
            try
            {
                // When player one is signed in, the invert-Y setting is seeded from that profile's
                // defaults.
                if (Gamer.SignedInGamers[PlayerIndex.One] != null)
                {
                    data.gamePreferences.invertYAxis = Gamer.SignedInGamers[PlayerIndex.One].GameDefaults.InvertYAxis;
                }
            }
            catch { }   // not supported on windows

            // create stats objects for each level
            for (int levelIndex = 1; levelIndex <= levelManager.LevelCount; levelIndex++)
            {
                // Get the level
                Level level = levelManager.GetLevel(levelIndex);

                // create level stats data
                LevelStatsData levelStats = new LevelStatsData();
                levelStats.levelNumber = level.LevelNumber;
                levelStats.levelName = level.LevelName;

                // unlock 1st level
                levelStats.unlocked = levelIndex == 1;

                data.levels.Add(levelStats);

            }
        }

        public void ResetCurrentGameData()
        {
            data.ResetCurrentGameData();
        }

        /// <summary>
        /// Builds "avatarmageddon", then player one's gamertag if signed in, then ".sav". With no
        /// one signed in, the name is "avatarmageddon.sav".
        /// </summary>
        private string GetSaveFileName()
        {
            string fileName = "avatarmageddon";

            try
            {
                if (Gamer.SignedInGamers[PlayerIndex.One] != null)
                {
                    fileName += Gamer.SignedInGamers[PlayerIndex.One].Gamertag;
                }
            }
            catch { }   // not supported on windows

            fileName += ".sav";

            return fileName;
        }

        public void SaveData()
        {
            // Worked out once and cached, so a gamer who signs in later does not change the file
            // name.
            if (saveFileName == null)
            {
                saveFileName = GetSaveFileName();
            }

            // If there isn't a handle, we can't do any saving
            if (storageDevice == null || !storageDevice.IsConnected)
            {
                return;
            }

            // Open a storage container using the name of the game
            StorageContainer container = storageDevice.OpenContainer("Avatarmageddon");

            // Disposing the container commits the writes.
            if (container != null)
            {
                string filename = Path.Combine(container.Path, saveFileName);
                try
                {
                    // The stream is closed even when writing fails. Failures are swallowed, so
                    // saving silently does nothing when it fails.
                    using (FileStream fs = File.Open(filename, FileMode.Create))
                    {
                        // FileMode.Create truncates any existing file, so the whole GameStatsData
                        // replaces the old contents.
                        XmlSerializer serializer = new XmlSerializer(typeof(GameStatsData));
                        serializer.Serialize(fs, data);
                    }
                }
                // Catch all exceptions in case there are problems with the storage
                // container or writing the file.
                catch { }

                // Dispose the container, to commit the changes.
                container.Dispose();
            }
        }

        public void LoadData()
        {
            if (saveFileName == null)
            {
                saveFileName = GetSaveFileName();
            }

            // If we don't have a handle to the device, we can't load anything
            if (storageDevice != null && storageDevice.IsConnected)
            {
                // Set when the file is missing or cannot be deserialized. Fresh data is then built
                // and saved over the old file.
                bool createFile = false;

                // Open a storage container using our name
                StorageContainer container = storageDevice.OpenContainer("Avatarmageddon");

                if (container != null)
                {
                    string filename = Path.Combine(container.Path, saveFileName);

                    // If the file doesn't exist, load the default
                    if (!File.Exists(filename))
                    {
                        createFile = true;
                    }
                    else
                    {
                        try
                        {
                            // Open up the file if it exists
                            using (FileStream fs = File.Open(filename, FileMode.Open))
                            {
                                // data is assigned only after Deserialize returns, so a failed
                                // read leaves the current data in place.
                                XmlSerializer serializer = new XmlSerializer(typeof(GameStatsData));

                                // Read the data from the file
                                data = (GameStatsData)serializer.Deserialize(fs);
                            }
                        }
                        catch
                        {
                            createFile = true;
                        }
                    }

                    // Dispose the container, we are done reading
                    container.Dispose();
                }

                // If we couldn't load the file, save a new one
                if (createFile)
                {
                    // SaveData needs the device that was just checked to still be connected, or it
                    // writes nothing.
                    CreateNewData();
                    SaveData();
                }
            }
            else
            {
                // With no device connected, fresh data exists only in memory and nothing is
                // written.
                CreateNewData();
            }
        }

        /// <summary>
        /// Level numbers are 1-based, and numbers past the end of the stored list are ignored.
        /// </summary>
        public void UnlockLevel(int levelNumber)
        {
            if (data.levels.Count >= levelNumber)
            {
                data.levels[levelNumber - 1].unlocked = true;
            }
        }

        public bool IsLevelUnlocked(int levelNumber)
        {
            // Level numbers past the end of the stored list count as unlocked. For example, with 5
            // stored levels, asking about level 7 returns true.
            return data.levels.Count < levelNumber || data.levels[levelNumber-1].unlocked;
        }

        /// <summary>
        /// Keeps only a higher score. For example, with a best of 1200, a score of 900 leaves 1200.
        /// </summary>
        public void SetLevelStats(int levelNum, int score)
        {
            if (data.levels.Count >= levelNum)
            {
                LevelStatsData levelStats = data.levels[levelNum - 1];

                // update best score
                if (score > levelStats.bestScore)
                {
                    levelStats.bestScore = score;
                }
            }
        }

        /// <summary>
        /// When the level number is past the end of the list, the ref arguments are left untouched,
        /// so the caller's starting values act as defaults.
        /// </summary>
        public void GetBestLevelStats(int levelNum, ref int score, ref string levelName)
        {
            if (data.levels.Count >= levelNum)
            {
                LevelStatsData levelStats = data.levels[levelNum - 1];

                score = levelStats.bestScore;
                levelName = levelStats.levelName;
            }
        }

    }
}
