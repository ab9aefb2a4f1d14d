/*
 * Checks the Back key on each screen in one run of the app: on the main screen it sends the app to
 * the background and back, it closes a message box without spending the hint, and it leads from
 * the last level's success screen to game over and then to the main screen. The coroutine records
 * what it sees into seen, which is compared once the window has closed.
 */
using System.Collections;
using System.Collections.Generic;
using FourWords.Tests.Harness;
using FourWordsLibrary.Views;
using Xunit;

namespace FourWords.Tests.App
{
    [Collection("Game")]
    public class BackKeyTests
    {
        [Fact]
        public void BackSendsMainToTheBackgroundClosesMessagesAndLeavesGameOver()
        {
            // Three of the four levels are done, so the game opened is the last level and its
            // success screen leads on to game over.
            GameScreenTests.Returning(1, 3);
            var seen = new List<string>();
            AppDriver app = null;
            AppDriver.Play(a => Back(app = a, seen), 6000);
            Assert.Contains("MoveTaskToBack: the app goes to the background", app.Printed);
            // The last Deactivated is the app stopping when its window closes.
            Assert.Equal(new[] { "Deactivated", "Activated", "MainScreen", "box closed, 1 hint", "MainScreen", "Deactivated" }, seen);
        }

        private static IEnumerable Back(AppDriver app, List<string> seen)
        {
            yield return app.OnTop("MainScreen");
            // The handlers are added only once the main screen is on top, so nothing from the
            // launch is recorded.
            app.Top.Deactivated += (s, e) => seen.Add("Deactivated");
            app.Top.Activated += (s, e) => seen.Add("Activated");
            yield return app.Back();
            yield return app.OnTop("MainScreen");
            seen.Add(app.Top.GetType().Name);

            yield return GameScreenTests.OpenGame(app);
            yield return app.Tap(GameScreenTests.View(app).HintBtn.BoundingBox);
            yield return app.OnTop("MsgScreenAndroid");
            yield return app.Back();
            yield return app.OnTop("GameScreen");
            seen.Add("box closed, " + app.Engine.HintManager.HintsLeft + " hint");

            yield return GameScreenTests.SolveLevel(app);
            yield return app.Back();
            yield return app.OnTop("GameOverScreenAndroid");
            yield return app.Back();
            yield return app.OnTop("MainScreen");
            seen.Add(app.Top.GetType().Name);
        }
    }
}
