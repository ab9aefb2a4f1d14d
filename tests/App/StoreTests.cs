/*
 * Drives the running app through the hint store by tapping controls that it finds by reading
 * private fields with AppDriver.Get. OpenStore waits for the main screen, taps the store button,
 * then waits until either the store's presenting state is current or a message is shown. The store
 * test records each visible outcome as a string, in order, and compares the whole list at the end,
 * so any extra, missing or reordered step fails it. Without a network it expects only the
 * no-internet message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using FourWords.Tests.Harness;
using FourWordsLibrary.HintStore;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.UI;
using GlobalEngine.VarStorageUtils;
using Xunit;

namespace FourWords.Tests.App
{
    [Collection("Game")]
    public class StoreTests
    {
        private static HintStoreView View(AppDriver app)
        {
            return (HintStoreView)AppDriver.Get(app.Top, "_hintStoreView");
        }

        private static object Presenting(AppDriver app)
        {
            return AppDriver.Get(View(app), "_statePresenting");
        }

        private static bool IsPresenting(AppDriver app)
        {
            // The store counts as open only when its screen is on top and its state manager's
            // current state is the very presenting-state object, compared by reference.
            return app.IsTop("HintStoreScreen") && AppDriver.Get(AppDriver.Get(View(app), "_stateManager"), "CurrentState") == Presenting(app);
        }

        private static List<HintUnitView> Packs(AppDriver app)
        {
            var cells = (IEnumerable)AppDriver.Get(AppDriver.Get(Presenting(app), "_grid"), "_elements");
            // Grid cells wrap their content in an Element property, and OfType keeps just the hint
            // packs in grid order, so index 0 is the first pack shown.
            return cells.Cast<object>().Select(cell => AppDriver.Get(cell, "Element")).OfType<HintUnitView>().ToList();
        }

        private static IEnumerable OpenStore(AppDriver app)
        {
            yield return app.OnTop("MainScreen");
            var main = (MainView)AppDriver.Get(app.Top, "_mainView");
            yield return app.Tap(((BasicButton)AppDriver.Get(main.ControlPanel, "_storeOrResetBtn")).BoundingBox);
            // Yielding a Func<bool> makes the script wait until the store presents or a message,
            // such as the no-internet notice, appears.
            yield return (Func<bool>)(() => IsPresenting(app) || app.Message != null);
        }

        [Fact]
        public void TheStoreShowsThePacksAnswersUnpaidRestoresAndCloses()
        {
            GameScreenTests.Returning(0, 0);
            var seen = new List<string>();
            AppDriver.Play(app => Store(app, seen), 6000);
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                Assert.Equal(new[] { Consts.Get<string>("NoInternetMsg") }, seen);
                return;
            }
            Assert.Equal(new[]
            {
                "hints_extra_small 6 $0.99, hints_small 16 $1.99, hints_medium 40 $3.99, hints_large 100 $7.99, hints_extra_large 200 $12.99",
                "Processing Error. Please try again later.",
                "No unconsumed purchases restored. Please Ensure you have a good internet connection and restart your device.",
                "16 Hints Added!\nThank you.",
                "cancel closed", "back closed"
            }, seen);
            // Sixteen hints matches the hints_small pack, the only purchase that went through.
            Assert.Equal(16, new FourWordsLibrary.GameUtils.HintManager().HintsLeft);
            Assert.True(new SettingsStorage().UserMadeIAP);
        }

        private static IEnumerable Store(AppDriver app, List<string> seen)
        {
            yield return OpenStore(app);
            if (app.Message != null)
            {
                seen.Add(app.Message);
                yield break;
            }
            seen.Add(string.Join(", ", Packs(app).Select(p => p.HintUnitData.Id + " " + p.HintUnitData.HintCount + " " + p.HintUnitData.Cost)));
            Assert.True(View(app).RemoveAdsNoticeVisible);

            yield return app.Tap(Packs(app)[0].BoundingBox);
            yield return (Func<bool>)(() => app.Message != null);
            seen.Add(app.Message);
            yield return app.TapButton("OK");

            var restore = ((BasicButton)AppDriver.Get(Presenting(app), "_restorePurchaseBtn")).BoundingBox;
            yield return app.Tap(restore);
            seen.Add(app.Message);
            yield return app.TapButton("OK");

            // A purchase that the store holds, added by the test itself, is restored.
            app.Activity.BillingService.AddPurchase("hints_small");
            yield return app.Tap(restore);
            seen.Add(app.Message);
            yield return app.TapButton("OK");

            yield return app.Tap(((BasicButton)AppDriver.Get(Presenting(app), "_cancelBtn")).BoundingBox);
            yield return app.OnTop("MainScreen");
            seen.Add("cancel closed");

            yield return OpenStore(app);
            // After the restored purchase, the remove-ads notice is no longer shown when the store
            // is reopened.
            Assert.False(View(app).RemoveAdsNoticeVisible);
            yield return app.Back();
            yield return app.OnTop("MainScreen");
            seen.Add("back closed");
        }
    }
}
