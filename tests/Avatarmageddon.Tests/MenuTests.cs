/*
 * Drives the game from start-up through the main menu and its screens, and reads back the save
 * file and the text printed into frames. It covers the first save and its reload by a second game
 * on the same storage folder, a corrupt save, a missing storage device, menu wrap-around,
 * quitting, the tutorial pages, high scores, options with apply and cancel, and the scrolling
 * credits. The helpers push the stick for one frame, capture the printed frames for a run of
 * steps, check that texts come in order, and deserialize the save file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Avatarmageddon_Data;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix;
using ObdaRix.Screen;
using Xunit;

namespace Avatarmageddon.Tests
{
    /// <summary>
    /// The jobs of the main menu: storage and save file, the menu itself, quit, tutorial, high
    /// scores, options and credits.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Moves the left stick of gamepad one for one frame, then lets go for one frame.
        /// </summary>
        private static void Stick(Play play, Vector2 leftStick)
        {
            // The frame with the stick released sits between pushes, so two calls in a row count
            // as two separate moves.
            Play.Hold(leftStick, Vector2.Zero, 0, 0);
            play.Step();
            Play.Release();
            play.Step();
        }

        /// <summary>
        /// Runs the steps with the frames printed, and returns what was printed.
        /// </summary>
        private static string Printed(Action steps)
        {
            using (Frames frames = new Frames())
            {
                steps();
                return frames.All;
            }
        }

        /// <summary>
        /// Asserts that the texts appear in the printed frames in this order.
        /// </summary>
        private static void InOrder(string frames, params string[] texts)
        {
            int at = 0;
            foreach (string text in texts)
            {
                // Each search starts just past the previous match and compares ordinally. In "a b
                // a", the texts "b" then "a" match at 2 and 4, but "b" then "b" fails.
                int found = frames.IndexOf(text, at, StringComparison.Ordinal);
                Assert.True(found >= 0, text + " is not printed after position " + at);
                at = found + text.Length;
            }
        }

        private static GameStats.GameStatsData ReadSaveFile(Play play)
        {
            using (FileStream file = File.OpenRead(play.SaveFile))
            {
                // A file that does not parse as GameStatsData throws here and fails the test.
                return (GameStats.GameStatsData)new XmlSerializer(typeof(GameStats.GameStatsData)).Deserialize(file);
            }
        }

        /// <summary>
        /// On first start the defaults are written: only the first area unlocked, sound 1, music
        /// 0.7, both look sensitivities 0.5, and no Y inversion.
        /// </summary>
        [Fact]
        public void FirstStartWritesTheDefaultsAndTheNextStartLoadsThemBack()
        {
            using (Play first = new Play())
            {
                first.ToMainMenu();
                GameStats.GameStatsData saved = ReadSaveFile(first);
                Assert.Equal(new[] { true, false, false }, saved.levels.ConvertAll(l => l.unlocked));
                Assert.Equal((1f, 0.7f, 0.5f, 0.5f, false), (saved.gamePreferences.soundVolume, saved.gamePreferences.musicVolume,
                    saved.gamePreferences.lookXSensitivity, saved.gamePreferences.lookYSensitivity, saved.gamePreferences.invertYAxis));

                GameStats stats = MyGameCore.GameManager.GameStats;
                stats.UnlockLevel(2);
                stats.SetLevelStats(1, 4200);
                // The arguments go sound, music, invert Y, look X, look Y, which is the order the
                // second start reads back.
                MyGameCore.GameManager.SavePreferences(0.3f, 0.4f, true, 0.2f, 0.9f);

                // A second start on the same storage folder, while the first still owns it.
                using (Play second = new Play(first.StorageRoot))
                {
                    // Reaching the logo screen means the second game has loaded its stats from the
                    // shared save.
                    second.Until<LogoScreen>(1);
                    GameStats loaded = MyGameCore.GameManager.GameStats;
                    Assert.NotSame(stats, loaded);
                    Assert.Equal((true, true, false), (loaded.IsLevelUnlocked(1), loaded.IsLevelUnlocked(2), loaded.IsLevelUnlocked(3)));
                    int score = 0;
                    string name = null;
                    loaded.GetBestLevelStats(1, ref score, ref name);
                    Assert.Equal((4200, "Breecher's Island"), (score, name));
                    Assert.Equal((true, 0.2f, 0.9f), (loaded.PreferenceInvertYAxis, loaded.PreferenceLookXSensitivity, loaded.PreferenceLookYSensitivity));
                    Assert.Equal((0.3f, 0.4f), (GameCore.SoundManager.SoundVolume, GameCore.SoundManager.MusicVolume));
                }
            }
        }

        [Fact]
        public void ACorruptSaveFileIsReplacedByTheDefaults()
        {
            using (Play play = new Play())
            {
                Directory.CreateDirectory(Path.GetDirectoryName(play.SaveFile));
                // A truncated save must be replaced by the default one, with only the first area
                // unlocked, by the time the logo shows.
                File.WriteAllText(play.SaveFile, "<GameStatsData><levels>");
                play.Until<LogoScreen>(1);
                Assert.Equal(new[] { true, false, false }, ReadSaveFile(play).levels.ConvertAll(l => l.unlocked));
            }
        }

        [Fact]
        public void WithoutAStorageDeviceNoAsksAgainAndYesGoesOnWithoutSaving()
        {
            using (Play play = new Play())
            {
                Guide.SimulateNoStorageDevice = true;
                play.Step();
                GameScreen asking = play.Top;
                Assert.IsType<GetStorageDeviceScreen>(asking);
                // Each answer to the question is given 0.4 seconds after the question appears.
                play.Until<YesNoScreen>(1);

                play.Seconds(0.4f);
                play.Press(Buttons.B);
                Assert.IsType<GetStorageDeviceScreen>(play.Top);
                // No brings the storage question back as a new screen.
                Assert.NotSame(asking, play.Top);

                play.Until<YesNoScreen>(1);
                play.Seconds(0.4f);
                // Yes goes on to the logo with default stats kept only in memory, and no save file
                // is written.
                play.Press(Buttons.A);
                play.Until<LogoScreen>(1);
                Assert.Equal("Music_Menu", GameCore.SoundManager.CurrentMusic.Name);
                Assert.True(MyGameCore.GameManager.GameStats.IsLevelUnlocked(1));
                Assert.False(MyGameCore.GameManager.GameStats.IsLevelUnlocked(2));
                Assert.False(File.Exists(play.SaveFile));
            }
        }

        /// <summary>
        /// The entries run Start, Tutorial, High Scores, Options, Credits, Quit. B does nothing on
        /// the menu itself.
        /// </summary>
        [Fact]
        public void MainMenuUpDownAndAOpenEveryEntryAndBCloseThemBackToTheMenuMusic()
        {
            using (Play play = new Play())
            {
                MainMenuScreen menu = play.ToMainMenu();
                play.Press(Buttons.B);
                Assert.Same(menu, play.Top);

                // Tutorial, High Scores, Options and Credits each open over the menu, and B closes
                // them; the menu music comes back each time.
                Type[] screens = { typeof(TutorialScreen), typeof(HighScoresScreen), typeof(OptionsScreen), typeof(CreditsScreen) };
                foreach (Type screen in screens)
                {
                    play.Press(Buttons.DPadDown);
                    play.Press(Buttons.A);
                    Assert.IsType(screen, play.Top);
                    play.Press(Buttons.B);
                    Assert.Same(menu, play.Top);
                    Assert.Equal("Music_Menu", GameCore.SoundManager.CurrentMusic.Name);
                }

                // Down from Quit wraps round to Start; the stick moves the focus too.
                Stick(play, new Vector2(0, -1));
                // After the loop the focus is on Credits, so the first push reaches Quit and this
                // second one wraps to Start.
                Stick(play, new Vector2(0, -1));
                play.Press(Buttons.A);
                Assert.IsType<LevelSelectScreen>(play.Top);
            }
        }

        /// <summary>
        /// Answering yes must make Game.Run return, and Run returns only once the game has exited.
        /// </summary>
        [Fact]
        public async Task QuitAsksFirstThenNoReturnsToTheMenuAndYesEndsTheGame()
        {
            using (Play play = new Play())
            {
                MainMenuScreen menu = play.ToMainMenu();

                // Up from Start wraps round to Quit.
                Stick(play, new Vector2(0, 1));
                play.Press(Buttons.A);
                play.Until<YesNoScreen>(1);
                play.Seconds(0.4f);
                play.Press(Buttons.B);
                Assert.Same(menu, play.Top);

                play.Press(Buttons.A);
                play.Until<YesNoScreen>(1);
                play.Seconds(0.4f);

                // Run returns once the game has been told to exit; the answer comes on its first frame.
                Play.Hold(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A);
                Task run = Task.Run(play.Game.Run);
                // Waits up to five seconds for Run to return on its own, and ended records whether
                // it did.
                bool ended = await Task.WhenAny(run, Task.Delay(TimeSpan.FromSeconds(5))) == run;
                // Exit is called either way, so the await below cannot hang if the answer failed
                // to end the game.
                play.Game.Exit();
                await run;
                Assert.True(ended);
            }
        }

        [Fact]
        public void TutorialShowsEightPagesOneForEachAThenCloses()
        {
            using (Play play = new Play())
            {
                MainMenuScreen menu = play.ToMainMenu();
                play.Press(Buttons.DPadDown);
                play.Press(Buttons.A);
                string frames = Printed(() =>
                {
                    for (int page = 1; page <= 8; page++)
                    {
                        Assert.IsType<TutorialScreen>(play.Top);
                        play.Seconds(0.3f);
                        play.Press(Buttons.A);
                    }
                });
                Assert.Same(menu, play.Top);
                // The trailing space keeps a page name from matching a longer name that starts
                // with it.
                InOrder(frames, "tutorial1 ", "tutorial2 ", "tutorial3 ", "tutorial4 ", "tutorial5 ", "tutorial6 ", "tutorial7 ", "tutorial8 ");
            }
        }

        /// <summary>
        /// Only Dust Shard has a best score, 3456. The other two areas read "not completed", and
        /// all three appear in area order.
        /// </summary>
        [Fact]
        public void HighScoresShowEachAreaWithItsBestScoreOrNotCompleted()
        {
            using (Play play = new Play())
            {
                play.ToMainMenu();
                MyGameCore.GameManager.GameStats.SetLevelStats(2, 3456);
                play.Press(Buttons.DPadDown);
                // Two downs from Start reach High Scores.
                play.Press(Buttons.DPadDown);
                string frames = Printed(() =>
                {
                    play.Press(Buttons.A);
                    play.Seconds(0.3f);
                });
                Assert.IsType<HighScoresScreen>(play.Top);
                InOrder(frames, "\"Breecher's Island\"", "\"not completed\"", "\"Dust Shard\"", "\"3456\"", "\"White Saddle\"", "\"not completed\"");
            }
        }

        /// <summary>
        /// Each press moves a value by 0.1. Sound goes from 1 to 0.8 with two lefts, music from 0.7
        /// to 0.8, A toggles invert Y, look X goes from 0.5 to 0.4, and look Y from 0.5 to 0.7 with
        /// two rights. Apply then saves all five and returns to the menu.
        /// </summary>
        [Fact]
        public void OptionsChangeTheVolumesLiveAndApplySavesAllFiveForTheNextLevelsPlayer()
        {
            using (Play play = new Play())
            {
                play.ToMainMenu();
                for (int i = 0; i < 3; i++)
                    play.Press(Buttons.DPadDown);
                play.Press(Buttons.A);
                Assert.IsType<OptionsScreen>(play.Top);

                // Sound, music, invert Y, look X, look Y, Apply.
                play.Press(Buttons.DPadLeft);
                play.Press(Buttons.DPadLeft);
                Assert.Equal(0.8f, GameCore.SoundManager.SoundVolume);
                play.Press(Buttons.DPadDown);
                play.Press(Buttons.DPadRight);
                Assert.Equal(0.8f, GameCore.SoundManager.MusicVolume);
                play.Press(Buttons.DPadDown);
                play.Press(Buttons.A);
                play.Press(Buttons.DPadDown);
                play.Press(Buttons.DPadLeft);
                play.Press(Buttons.DPadDown);
                play.Press(Buttons.DPadRight);
                play.Press(Buttons.DPadRight);
                play.Press(Buttons.DPadDown);
                play.Press(Buttons.A);
                play.Until<MainMenuScreen>(1);
                GameStats.GamePreferencesData saved = ReadSaveFile(play).gamePreferences;
                Assert.Equal((0.8f, 0.8f, true, 0.4f, 0.7f), (saved.soundVolume, saved.musicVolume, saved.invertYAxis, saved.lookXSensitivity, saved.lookYSensitivity));

                for (int i = 0; i < 3; i++)
                    play.Press(Buttons.DPadDown);
                play.Press(Buttons.A);
                play.Until<LevelSelectScreen>(1);
                play.Press(Buttons.A);
                play.Until<GameplayScreen>(2);
                LocalPlayer player = (LocalPlayer)GameCore.WorldManager.GetLocalPlayer(0);
                // The player built for the level carries the saved inversion and the two look
                // sensitivities.
                Assert.Equal((true, new Vector2(0.4f, 0.7f)), (player.InvertYAxis, player.LookSensitivity));
            }
        }

        [Fact]
        public void OptionsCancelRestoresTheVolumes()
        {
            using (Play play = new Play())
            {
                MainMenuScreen menu = play.ToMainMenu();
                for (int i = 0; i < 3; i++)
                    play.Press(Buttons.DPadDown);
                play.Press(Buttons.A);
                play.Press(Buttons.DPadLeft);
                play.Press(Buttons.DPadDown);
                play.Press(Buttons.DPadLeft);
                // One left on each volume takes sound from 1 to 0.9 and music from 0.7 to 0.6, and
                // the change applies at once.
                Assert.Equal((0.9f, 0.6f), (GameCore.SoundManager.SoundVolume, GameCore.SoundManager.MusicVolume));

                // Up from music goes past sound and wraps round to Cancel.
                play.Press(Buttons.DPadUp);
                play.Press(Buttons.DPadUp);
                play.Press(Buttons.A);
                Assert.Same(menu, play.Top);
                // Cancel puts both volumes back to the values they had when the screen opened.
                Assert.Equal((1f, 0.7f), (GameCore.SoundManager.SoundVolume, GameCore.SoundManager.MusicVolume));
            }
        }

        [Fact]
        public void CreditsScrollEachCategoryThenItsNamesFasterWithTheStickAndEndOnTheMenu()
        {
            using (Play play = new Play())
            {
                MainMenuScreen menu = play.ToMainMenu();
                for (int i = 0; i < 4; i++)
                    play.Press(Buttons.DPadDown);
                play.Press(Buttons.A);
                Assert.IsType<CreditsScreen>(play.Top);
                List<string> texts = new List<string>();
                // The expected order comes from the credits content itself: each category title
                // followed by its names, all quoted as printed.
                foreach (CreditsDefinition credit in GameCore.Game.Content.Load<List<CreditsDefinition>>("credits"))
                {
                    texts.Add("\"" + credit.category + "\"");
                    texts.AddRange(credit.individuals.ConvertAll(name => "\"" + name + "\""));
                }

                // At rest the credits take over 14 s; with the stick held up, a third of that.
                Play.Hold(new Vector2(0, 1), Vector2.Zero, 0, 0);
                // The stick stays held up for the whole 5.5 seconds, and by the end the credits
                // have finished and the menu is back on top.
                string frames = Printed(() => play.Seconds(5.5f));
                Assert.Same(menu, play.Top);
                InOrder(frames, texts.ToArray());
            }
        }
    }
}
