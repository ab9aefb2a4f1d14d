using System;
using System.Collections;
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
    public class MainMenuJobTests
    {
        private static MainView View(AppDriver app)
        {
            return (MainView)AppDriver.Get(app.Top, "_mainView");
        }

        private static BoundingBox Button(AppDriver app, string name)
        {
            return ((BasicButton)AppDriver.Get(View(app).ControlPanel, name)).BoundingBox;
        }

        [Fact]
        public void SoundToggleStoreFreebiesAndTitleWorkFromTheMainMenu()
        {
            Storage.Wipe();
            string label = null;
            float volume = -1;
            string message = null;
            var visited = new System.Collections.Generic.List<string>();
            AppDriver app = null;
            AppDriver.Play(a => MainMenu(app = a, l => label = l, v => volume = v, m => message = m, visited));

            Assert.Equal("sound off", label);
            Assert.Equal(0, volume);
            Assert.False(new SettingsStorage().SoundFx);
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

            app.Engine.ScreenManager.StackChanged += (sender, args) =>
            {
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

            yield return app.Tap(View(app).Background.TitleBoundingBox);
            message(app.Message);
        }
    }
}
