/*
 * Exercises the main menu's control panel (sound toggle, store, freebies and the title) and the
 * freebies screen with its two rewards. Buttons and labels are private fields of the panel or
 * view, found by name through AppDriver.Get. The coroutines pass values out through callbacks and
 * lists, because iterators cannot take ref or out parameters, and the tests assert on them after
 * the window has closed. Where a result depends on the network, either branch is checked,
 * depending on NetworkInterface.GetIsNetworkAvailable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using FourWords.Tests.Harness;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.Base;
using GlobalEngine.UI;
using GlobalEngine.Visual;
using GlobalEngine.VarStorageUtils;
using Xunit;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace FourWords.Tests.App
{
    [Collection("Game")]
    public class MainMenuTests
    {
        private static MainView View(AppDriver app)
        {
            return (MainView)AppDriver.Get(app.Top, "_mainView");
        }

        private static BoundingBox Button(AppDriver app, string name)
        {
            // Casts the named panel field to BasicButton and returns its box, so the tap lands on
            // it.
            return ((BasicButton)AppDriver.Get(View(app).ControlPanel, name)).BoundingBox;
        }

        [Fact]
        public void SoundToggleStoreFreebiesAndTitleWorkFromTheMainMenu()
        {
            // After the wipe, sound has its default state, and one tap on the toggle turns it off.
            Storage.Wipe();
            string label = null;
            // Starts at -1, so a volume that is never read fails the check against 0.
            float volume = -1;
            string message = null;
            var visited = new System.Collections.Generic.List<string>();
            AppDriver app = null;
            // The driver is kept so that its printed output can be checked after the run.
            AppDriver.Play(a => MainMenu(app = a, l => label = l, v => volume = v, m => message = m, visited));

            Assert.Equal("sound off", label);
            Assert.Equal(0, volume);
            Assert.False(new SettingsStorage().SoundFx);
            // Only screens added after the sound step are listed, and message boxes are left out.
            Assert.Equal(new[] { "HintStoreScreen", "FreebiesScreen" }, visited);
            if (NetworkInterface.GetIsNetworkAvailable())
                Assert.Contains("StartActivity: android.intent.action.VIEW https://", app.Printed);
            else
                Assert.Equal(Consts.Get<string>("NoInternetMsg"), message);
        }

        private static IEnumerable MainMenu(AppDriver app, Action<string> label, Action<float> volume, Action<string> message, System.Collections.Generic.List<string> visited)
        {
            yield return app.OnTop("MainScreen");
            yield return app.Tap(Button(app, "_soundBtn"));
            label(((TextLabel)AppDriver.Get(View(app).ControlPanel, "_soundLabel")).Text);
            volume(SoundManager.Instance.Volume);

            // The handler is added after the sound tap, so it sees only the store and the freebies
            // screens.
            app.Engine.ScreenManager.StackChanged += (sender, args) =>
            {
                // Message boxes are skipped, so the list is the same with or without a network,
                // even though the store shows a message when offline.
                if (args.Added && args.Screen.GetType().Name != "MsgScreenAndroid") visited.Add(args.Screen.GetType().Name);
            };
            yield return app.Tap(Button(app, "_storeOrResetBtn"));
            // Without network the store shows the no-internet message and closes.
            while (app.Top.GetType().Name != "MainScreen")
                yield return app.Back();
            yield return app.OnTop("MainScreen");

            yield return app.Tap(Button(app, "_freebiesBtn"));
            yield return app.OnTop("FreebiesScreen");
            yield return app.Back();
            yield return app.OnTop("MainScreen");

            // Tapping the title opens a link when online; offline, it shows the no-internet
            // message.
            yield return app.Tap(View(app).Background.TitleBoundingBox);
            // The message is read right after the tap; it is null if no box is open.
            message(app.Message);
        }
    
        private static FreebiesView Freebies(AppDriver app)
        {
            return (FreebiesView)AppDriver.Get(app.Top, "_freebiesView");
        }

        private static IEnumerable OpenFreebies(AppDriver app)
        {
            yield return app.OnTop("MainScreen");
            yield return app.Tap(Button(app, "_freebiesBtn"));
            yield return app.OnTop("FreebiesScreen");
        }

        [Fact]
        public void FreebiesOpenTheirLinksGiveThreeHintsOnceAndThenClose()
        {
            // No hints at the start, so the counts seen are exactly what the freebies gave.
            GameScreenTests.Returning(0, 0);
            var seen = new List<string>();
            AppDriver app = null;
            AppDriver.Play(a => FreebiesJob(app = a, seen));
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                // Offline the job stops after the review tap, so only two entries are recorded.
                Assert.Equal(new[] { "back area closed", Consts.Get<string>("NoInternetMsg") }, seen);
                return;
            }
            // Each freebie gives three hints, 3 and then 6; after use the review button is hidden,
            // and the second freebie closes the screen.
            Assert.Equal(new[] { "back area closed", "3 Hints Added!\nThank you.", "3 hints, review hidden", "3 Hints Added!\nThank you.", "6 hints, closed" }, seen);
            Assert.Contains("StartActivity: android.intent.action.VIEW market://", app.Printed);
            Assert.Contains("StartActivity: android.intent.action.VIEW https://", app.Printed);
            // Both freebies are saved as used, so they are only given once.
            Assert.True(new SettingsStorage().Review && new SettingsStorage().FBLike);
        }

        private static IEnumerable FreebiesJob(AppDriver app, List<string> seen)
        {
            yield return OpenFreebies(app);
            // The hidden back area at the left of the title bar.
            yield return app.Tap(Freebies(app).BackBtn.BoundingBox);
            yield return app.OnTop("MainScreen");
            seen.Add("back area closed");

            yield return OpenFreebies(app);
            yield return app.Tap(Freebies(app).ReviewBtn.BoundingBox);
            // Waits until a box shows, with the reward text or the no-internet message.
            yield return (Func<bool>)(() => app.Message != null);
            seen.Add(app.Message);
            // Offline the job stops here, and the message recorded is the no-internet one.
            if (!NetworkInterface.GetIsNetworkAvailable()) yield break;
            // OK on the reward box returns to the freebies screen.
            yield return app.TapButton("OK");
            yield return app.OnTop("FreebiesScreen");
            seen.Add(app.Engine.HintManager.HintsLeft + " hints, " + (Freebies(app).ReviewEnabled ? "review shown" : "review hidden"));

            yield return app.Tap(Freebies(app).FBLikeBtn.BoundingBox);
            yield return (Func<bool>)(() => app.Message != null);
            seen.Add(app.Message);
            yield return app.TapButton("OK");
            // After the second freebie, the screen closes to the main menu.
            yield return app.OnTop("MainScreen");
            seen.Add(app.Engine.HintManager.HintsLeft + " hints, closed");
        }
    }
}
