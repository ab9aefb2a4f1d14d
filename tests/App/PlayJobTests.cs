using System;
using System.Collections;
using System.Linq;
using FourWords.Tests.Harness;
using GlobalEngine.ScreenUtils;
using Xunit;

namespace FourWords.Tests.App
{
    [Collection("Game")]
    public class PlayJobTests
    {
        private static Func<bool> OnTop(AppDriver app, string screen)
        {
            return () => app.Top != null && app.Top.GetType().Name == screen && app.Top.State == ScreenState.Active;
        }

        [Fact]
        public void FirstPlayOpensTheGameWithTheTutorialOnTop()
        {
            Storage.Wipe();
            string[] stack = null;
            AppDriver.Play(app => FirstPlay(app, s => stack = s));
            Assert.Equal(new[] { "MainScreen", "GameScreen", "TutorialScreen" }, stack);
        }

        private static IEnumerable FirstPlay(AppDriver app, Action<string[]> seen)
        {
            yield return OnTop(app, "MainScreen");
            yield return app.Tap(240, 400);
            yield return OnTop(app, "TutorialScreen");
            seen(app.Engine.ScreenManager.GetScreens().Select(s => s.GetType().Name).ToArray());
        }
    }
}
