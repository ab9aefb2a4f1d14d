/*
 * Checks that level progress lasts: a partly solved level is the same after the on-screen back
 * button, after the Back key, and after the app stops and runs again. Also checks game over after
 * the last level with its reset, and the unsolved words posted by the ask-friends button. Two Play
 * calls in one test share the saved data, which stands for a restart. Snapshot turns the current
 * level into one string of words and lock marks, so states are compared whole.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using FourWords.Tests.Harness;
using FourWordsLibrary.GameUtils;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.UI;
using GlobalEngine.VarStorageUtils;
using Xunit;

namespace FourWords.Tests.App
{
    [Collection("Game")]
    public class ProgressTests
    {
        private static string Snapshot(AppDriver app)
        {
            // Each word is written as its text, a colon, and L or - for each letter by lock state;
            // a four-letter word with only its second letter locked ends in ":-L--".
            return string.Join(" ", GameScreenTests.Words(app).Select(w =>
                w + ":" + string.Concat(Enumerable.Range(0, w.Length).Select(i => w.IsLetterLocked(i) ? "L" : "-"))));
        }

        [Fact]
        public void APartSolvedLevelIsKeptAfterBackAndAfterTheAppStopsAndStarts()
        {
            // One hint, spent at the start of Leave to lock a letter.
            GameScreenTests.Returning(1, 0);
            var seen = new List<string>();
            // Storage is not wiped between the two runs, so Resume sees what Leave saved.
            AppDriver.Play(app => Leave(app, seen));
            AppDriver.Play(app => Resume(app, seen));
            // Three snapshots come from Leave and one from Resume.
            Assert.Equal(4, seen.Count);
            // The hint locked at least one letter, so the snapshots are not those of an untouched
            // level.
            Assert.Contains("L", seen[0]);
            Assert.All(seen, s => Assert.Equal(seen[0], s));
        }

        private static IEnumerable Leave(AppDriver app, List<string> seen)
        {
            yield return GameScreenTests.OpenGame(app);
            // The hint is spent with OK, so the saved state holds a locked letter.
            yield return app.Tap(GameScreenTests.View(app).HintBtn.BoundingBox);
            yield return app.TapButton("OK");
            seen.Add(Snapshot(app));

            // The on-screen back button, then the picture again: the same level as it was.
            yield return app.Tap(GameScreenTests.View(app).BackBtn.BoundingBox);
            yield return app.OnTop("MainScreen");
            yield return GameScreenTests.OpenGame(app);
            seen.Add(Snapshot(app));

            // The Back key leaves the game the same way as the on-screen button did.
            yield return app.Back();
            yield return app.OnTop("MainScreen");
            yield return GameScreenTests.OpenGame(app);
            seen.Add(Snapshot(app));
        }

        private static IEnumerable Resume(AppDriver app, List<string> seen)
        {
            yield return GameScreenTests.OpenGame(app);
            seen.Add(Snapshot(app));
        }

        [Fact]
        public void AfterTheLastLevelTheGameIsOverAndResetStartsAgain()
        {
            // One hint and three levels done, so the level opened is the last of the four.
            GameScreenTests.Returning(1, 3);
            var seen = new List<string>();
            AppDriver app = null;
            AppDriver.Play(a => GameOver(app = a, seen), 8000);
            // Traced: the last success screen's button shows "...", the game-over texts follow,
            // and sharing is recorded; on the main screen the store button has become reset; No
            // keeps the pack finished, and Yes starts again at level 1 with the hints kept.
            Assert.Equal(new[] { "...", "CONGRATULATIONS!", "You finished all 4 levels.", "YEAH!", "posted", "reset",
                                 "Reset Progress?\nCurrent hints will NOT be lost!", "still finished", "level 1, 3 hints" }, seen);
        }

        private static IEnumerable GameOver(AppDriver app, List<string> seen)
        {
            yield return GameScreenTests.OpenGame(app);
            yield return GameScreenTests.SolveLevel(app);
            var success = (InfoView)AppDriver.Get(AppDriver.Get(app.Top, "_levelSuccessView"), "InfoView");
            seen.Add(success.BtnText.Text);
            // On the last level, the success button leads to the game-over screen.
            yield return app.Tap(success.Btn.BoundingBox);
            yield return app.OnTop("GameOverScreenAndroid");

            var view = (GameOverView)AppDriver.Get(app.Top, "GameOverView");
            var info = (InfoView)AppDriver.Get(view, "_infoView");
            seen.Add(info.Header.Text);
            seen.Add(info.SubHeader.Text);
            seen.Add(info.BtnText.Text);
            yield return app.Tap(((BasicButton)AppDriver.Get(view, "_woohooBtn")).BoundingBox);
            // Online the post is printed; offline the no-internet message shows instead.
            var posted = NetworkInterface.GetIsNetworkAvailable()
                ? app.Printed.Contains("Facebook feed post:")
                : app.Message == Consts.Get<string>("NoInternetMsg");
            seen.Add(posted ? "posted" : "not posted");
            // Back is pressed until the game-over screen is on top again, however many screens the
            // post opened.
            while (!app.IsTop("GameOverScreenAndroid"))
                yield return app.Back();

            yield return app.Tap(info.Btn.BoundingBox);
            yield return app.OnTop("MainScreen");
            var main = (MainView)AppDriver.Get(app.Top, "_mainView");
            // The label of the store button reads "reset" once the pack is finished.
            seen.Add(((GlobalEngine.Visual.TextLabel)AppDriver.Get(main.ControlPanel, "_storeOrResetLabel")).Text);
            var reset = ((BasicButton)AppDriver.Get(main.ControlPanel, "_storeOrResetBtn")).BoundingBox;

            yield return app.Tap(reset);
            seen.Add(app.Message);
            yield return app.TapButton("No");
            // After No, the pack must still be finished.
            seen.Add(app.Engine.PackManager.IsPackFinished ? "still finished" : "reset");

            yield return app.Tap(reset);
            yield return app.TapButton("Yes");
            yield return app.OnTop("MainScreen");
            // CurrentLevelIndex counts from 0, so 1 is added to get the level's number.
            seen.Add("level " + (app.Engine.PackManager.CurrentLevelIndex + 1) + ", " + app.Engine.HintManager.HintsLeft + " hints");
        }

        [Fact]
        public void AskFriendsPostsTheUnsolvedWords()
        {
            // No hints; only the first word is solved, by dragging.
            GameScreenTests.Returning(0, 0);
            string[] unsolved = null;
            AppDriver app = null;
            AppDriver.Play(a => AskFriends(app = a, u => unsolved = u));
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                // Single requires exactly one printed post line.
                var post = app.Printed.Split('\n').Single(line => line.StartsWith("Facebook feed post:"));
                // Every unsolved word has to appear in the post.
                Assert.All(unsolved, word => Assert.Contains(word, post));
            }
        }

        private static IEnumerable AskFriends(AppDriver app, Action<string[]> unsolved)
        {
            yield return GameScreenTests.OpenGame(app);
            var words = GameScreenTests.Words(app);
            yield return GameScreenTests.Solve(app, words[0]);
            // Taken after the first word locks and before the tap, so the list holds only the
            // words the post should ask about.
            unsolved(words.Where(w => !w.IsLocked).Select(w => w.ToString()).ToArray());
            yield return app.Tap(GameScreenTests.View(app).FacebookBtn.BoundingBox);
            // Offline, the no-internet message is expected instead of a post.
            if (!NetworkInterface.GetIsNetworkAvailable())
                Assert.Equal(Consts.Get<string>("NoInternetMsg"), app.Message);
        }
    }
}
