/*
 * Wipes storage, lets the app run until the main screen is on top, and records that screen's type
 * name from inside the script so it can be checked after Play returns.
 */
using System;
using System.Collections;
using FourWords.Tests.Harness;
using Xunit;

namespace FourWords.Tests.App
{
    [Collection("Game")]
    public class StartTests
    {
        [Fact]
        public void TheAppStartsThroughSplashIntoTheMainMenu()
        {
            Storage.Wipe();
            string top = null;
            AppDriver.Play(app => Script(app, t => top = t));
            Assert.Equal("MainScreen", top);
        }

        private static IEnumerable Script(AppDriver app, Action<string> seen)
        {
            yield return app.OnTop("MainScreen");
            seen(app.Top.GetType().Name);
        }
    }
}
