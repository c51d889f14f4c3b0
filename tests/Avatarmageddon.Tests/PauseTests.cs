/*
 * Drives the game in three ways for leaving and re-entering play. The pause and disconnect tests
 * step a MyGameCore frame by frame on the test thread through Play and read the engine's static
 * state (PauseState, WorldManager, ScreenManager). The error tests run GameCore.Run with
 * FailingGame on a background task. They then tap gamepad one in real time and read the printed
 * frames that Frames collects. The gamepad state is static and shared with that task, so it is
 * released before each run and again in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix;
using ObdaRix.World;
using Xunit;

namespace Avatarmageddon.Tests
{
    /// <summary>
    /// Leaving play and coming back: the pause menu, a controller pulled out, and the error screen.
    /// </summary>
    public class PauseTests
    {
        /// <summary>
        /// A game that fails on its first update, started the way Main starts the real one.
        /// </summary>
        private class FailingGame : MyGameCore
        {
            public FailingGame(GameCoreParams gameCoreParams, GraphicsInfo graphicsInfo) : base(gameCoreParams, graphicsInfo) { }

            protected override void Update(GameTime gameTime)
            {
                // This message is searched for in the printed details and in the
                // "InvalidOperationException: ..." line checked below.
                throw new InvalidOperationException("The arena fell apart");
            }
        }

        [Fact]
        public void StartPausesTheWorldAndThePauseMenuResumesOpensOptionsAndQuitsToTheMainMenu()
        {
            using (Play play = new Play())
            {
                GameplayScreen gameplay = ToGameplay(play);
                // The right trigger (last argument 1) stays held for the next 120 frames, so the
                // Projectile asserted below can appear; the next Press overwrites this state.
                Play.Hold(Vector2.Zero, Vector2.Zero, 0, 1);
                play.Seconds(2);
                // ToList fixes the set of tracked objects, so later comparisons follow the same
                // enemies and projectiles even if the active list changes.
                List<WorldObject> moving = GameCore.WorldManager.GetActiveObjects().Where(o => o is Enemy || o is Projectile).ToList();
                Assert.Contains(moving, o => o is Enemy);
                Assert.Contains(moving, o => o is Projectile);

                play.Press(Buttons.Start);
                play.Until<PauseScreen>(1);
                // One more frame runs after the pause screen appears and before PauseState is
                // read.
                play.Step();
                Assert.Equal(PauseState.InMenus, GameCore.PauseState);
                Vector3[] paused = moving.Select(o => o.WorldTranslation).ToArray();
                // 25 seconds is Ceiling(25 / (1/60)) = 1500 frames, during which no tracked
                // position may change and the wave must stay at 1.
                play.Seconds(25);
                Assert.Equal(paused, moving.Select(o => o.WorldTranslation));
                Assert.Equal(1, gameplay.CurrentWave);

                // B, Start and the Resume entry each go back to play, where the world moves on.
                foreach (Buttons resume in new[] { Buttons.B, Buttons.Start, Buttons.A })
                {
                    // A resumes only because the pause menu's selection is on its first entry at
                    // this point; each pass then reopens the pause menu for the next button.
                    play.Press(resume);
                    play.Until<GameplayScreen>(1);
                    play.Step();
                    Assert.Equal(PauseState.InGame, GameCore.PauseState);
                    // The comparison is always against the first snapshot, so each pass shows
                    // movement relative to the first pause.
                    Assert.NotEqual(paused, moving.Select(o => o.WorldTranslation));
                    play.Press(Buttons.Start);
                    play.Until<PauseScreen>(1);
                }

                play.Press(Buttons.DPadDown);
                play.Press(Buttons.A);
                play.Until<OptionsScreen>(1);
                play.Press(Buttons.B);
                play.Until<PauseScreen>(1);

                // From the Options entry, one more step down reaches the quit entry.
                play.Press(Buttons.DPadDown);
                play.Press(Buttons.A);
                play.Until<YesNoScreen>(1);
                play.Seconds(0.5f);
                play.Press(Buttons.B);
                play.Until<PauseScreen>(1);
                // A alone reopens the question, so the pause menu kept its selection on the quit
                // entry after B dismissed the question.
                play.Press(Buttons.A);
                play.Until<YesNoScreen>(1);
                play.Seconds(0.5f);
                play.Press(Buttons.A);
                play.Until<MainMenuScreen>(1);
                // After the quit is confirmed, no gameplay screen and no local players remain.
                Assert.Null(MyGameCore.GameManager.GameplayScreen);
                Assert.Equal(0, GameCore.WorldManager.LocalPlayerCount);
            }
        }

        [Fact]
        public void UnpluggingPlayerOnesPadShowsTheDisconnectScreenAndPluggingItBackResumesPlay()
        {
            using (Play play = new Play())
            {
                ToGameplay(play);

                // With the pad unplugged, one second is enough for the disconnect screen, a menu
                // pause state and an inactive world.
                GamePad.SetConnected(PlayerIndex.One, false);
                play.Seconds(1);
                Assert.IsType<DisconnectScreen>(play.Top);
                Assert.Equal(PauseState.InMenus, GameCore.PauseState);
                Assert.False(GameCore.WorldManager.IsCurrentWorldActive);

                GamePad.SetConnected(PlayerIndex.One, true);
                // Reconnecting alone, with no button press, returns to gameplay within 60 frames.
                play.Until<GameplayScreen>(1);
                play.Step();
                Assert.Equal(PauseState.InGame, GameCore.PauseState);
                Assert.True(GameCore.WorldManager.IsCurrentWorldActive);
            }
        }

        [Fact]
        public void AnErrorOutOfTheGameShowsTheErrorBoxItsDetailsAndExitsToTheDashboard()
        {
            using (Frames frames = new Frames())
            {
                try
                {
                    Play.Release();
                    // Run blocks until the game exits, so it runs on a task while this thread taps
                    // buttons and watches the output.
                    Task run = Task.Run(() => GameCore.Run<FailingGame>(new GameCoreParams(), new GraphicsInfo()));

                    // D-pad down and A pick "View Error Details", shown until A, which brings the box
                    // back; A then picks "Exit to Dashboard", which ends Run.
                    Assert.True(SpinWait.SpinUntil(() => frames.All.Contains("[Unexpected Error]"), TimeSpan.FromSeconds(5)));
                    // The ">" marker moving to entry 2 means the selection changed.
                    TapUntil(Buttons.DPadDown, () => CountOf(frames.All, "> 2. View Error Details") == 1);
                    TapUntil(Buttons.A, () => CountOf(frames.All, "The arena fell apart") >= 1);
                    Thread.Sleep(300);
                    // After 300 ms with no input, the box header has still been printed only once,
                    // so the details stay up until a button is pressed.
                    Assert.Equal(1, CountOf(frames.All, "[Unexpected Error]"));
                    // A second header print means the box came back from the details.
                    TapUntil(Buttons.A, () => CountOf(frames.All, "[Unexpected Error]") == 2);
                    TapUntil(Buttons.A, () => run.IsCompleted);

                    // Run ends without an exception even though Update threw.
                    Assert.Null(run.Exception);
                    string printed = frames.All;
                    Assert.Contains("[Unexpected Error]" + System.Environment.NewLine
                        + "The game had an unexpected error and had to shut down. We're sorry for the inconvenience." + System.Environment.NewLine
                        + "> 1. Exit to Dashboard" + System.Environment.NewLine
                        + "  2. View Error Details", printed);
                    Assert.Contains("InvalidOperationException: The arena fell apart", printed);
                }
                finally
                {
                    // Clears the pad even when an assertion fails, so the next test does not start
                    // with a button down.
                    Play.Release();
                }
            }
        }

        [Fact]
        public void TheErrorBoxWaitsForTheGuideToClose()
        {
            using (Frames frames = new Frames())
            {
                try
                {
                    Play.Release();
                    Guide.SimulateVisible = true;
                    Task run = Task.Run(() => GameCore.Run<FailingGame>(new GameCoreParams(), new GraphicsInfo()));
                    Thread.Sleep(300);
                    // While the guide is shown, 300 ms pass without the error box being printed.
                    Assert.DoesNotContain("[Unexpected Error]", frames.All);

                    Guide.SimulateVisible = false;
                    Assert.True(SpinWait.SpinUntil(() => frames.All.Contains("[Unexpected Error]"), TimeSpan.FromSeconds(5)));
                    TapUntil(Buttons.A, () => run.IsCompleted);
                }
                finally
                {
                    // Reset in finally so a failed assertion cannot leave the guide shown for
                    // later tests.
                    Guide.SimulateVisible = false;
                    Play.Release();
                }
            }
        }

        /// <summary>
        /// Each step gets at most 60 frames. A on the main menu opens level select, and A there
        /// starts the first level.
        /// </summary>
        private static GameplayScreen ToGameplay(Play play)
        {
            play.ToMainMenu();
            play.Press(Buttons.A);
            play.Until<LevelSelectScreen>(1);
            play.Press(Buttons.A);
            return play.Until<GameplayScreen>(1);
        }

        /// <summary>
        /// Presses a button on gamepad one for a few frames of the running game, lets go for a few
        /// frames, and waits until the game has answered it (at most five seconds of real time).
        /// </summary>
        private static void TapUntil(Buttons button, Func<bool> answered)
        {
            // The pad state is static and read by the game's own thread, so real time passes while
            // it is held and after it is released.
            Play.Hold(Vector2.Zero, Vector2.Zero, 0, 0, button);
            Thread.Sleep(100);
            Play.Release();
            // Ending with a released pad lets a later tap of the same button start from up.
            Thread.Sleep(100);
            // SpinUntil returns false after five seconds, failing with the button's name.
            Assert.True(SpinWait.SpinUntil(answered, TimeSpan.FromSeconds(5)), "no answer to " + button);
        }

        private static int CountOf(string printed, string text)
        {
            int count = 0;
            // The search restarts one character after each hit, so overlapping matches count: "aa"
            // in "aaa" gives 2.
            for (int at = printed.IndexOf(text); at >= 0; at = printed.IndexOf(text, at + 1))
                count++;
            return count;
        }
    }
}
