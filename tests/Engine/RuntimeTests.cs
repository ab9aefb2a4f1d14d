/*
 * Exercises engine runtime pieces on the shared test game: the screen manager's stack and
 * transitions, the asset manager, message boxes and their cache, AsyncAction completion, and a
 * house ad inside an ad control. NewEngine builds an engine whose screen factory knows ProbeScreen
 * under the key "Probe". Frames steps that engine's update and its screen drawing together.
 * ProbeScreen logs every state change and stack event in order, and counts its own draws and input
 * calls. That is how the screen test tells which screens are drawn and which take input.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using FourWords.Tests.Harness;
using GlobalEngine.AdUtils;
using GlobalEngine.AssetUtils;
using GlobalEngine.AsyncUtils;
using GlobalEngine.Base;
using GlobalEngine.MsgBoxUtils;
using GlobalEngine.ScreenUtils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWords.Tests.Engine
{
    [Collection("Game")]
    public class RuntimeTests
    {
        /// <summary>
        /// Maps asset keys to their content folders. The asset tests load by these keys and also by
        /// folder paths.
        /// </summary>
        private class Locator : AssetLocatorBase
        {
            public Locator()
            {
                AddAssetLocation("Click", "Audio");
                AddAssetLocation("MainTitle", "Textures");
                AddAssetLocation("RegularFont", "Fonts");
                AddAssetLocation("BackBtn", "Textures");
            }
        }

        public class ProbeScreen : Screen
        {
            public readonly List<string> Log = new List<string>();

            public ProbeScreen(GlobalEngine.Base.Engine engine, object obj) : base(engine, obj)
            {
                // Passing bool true as the factory argument makes the screen a popup. Any other
                // argument leaves it a full screen.
                IsPopup = obj is bool && (bool)obj;
                StateChanged += (s, e) => Log.Add(e.NewState.ToString());
                AddedToScreenStack += (s, e) => Log.Add("Added");
                RemovedFromScreenStack += (s, e) => Log.Add("Removed");
                Activated += (s, e) => Log.Add("Activated");
                Deactivated += (s, e) => Log.Add("Deactivated");
            }

            public int Inputs, Draws;

            public override void Draw(Color tint) { Draws++; }

            public override void HandleInput() { Inputs++; }
        }

        private static GlobalEngine.Base.Engine NewEngine(out ScreenFactory factory)
        {
            var game = TestGame.Instance;
            var engine = new GlobalEngine.Base.Engine(game.GraphicsDevice, game.Services, "Content");
            factory = new ScreenFactory(engine);
            factory.AddScreen("Probe", typeof(ProbeScreen));
            engine.ScreenManager.ScreenFactory = factory;
            return engine;
        }

        private static void Frames(GlobalEngine.Base.Engine engine, int count)
        {
            // Each step updates the engine and then draws the screen stack. Taps in later tests
            // reach screens through this update alone.
            TestGame.Instance.Step(count, t => engine.Update(t), () => engine.ScreenManager.Draw());
        }

        [Fact]
        public void ScreensAnimateInAndOutAndOnlyTheTopOneTakesInput()
        {
            ScreenFactory factory;
            var engine = NewEngine(out factory);
            var stackChanges = new List<bool>();
            engine.ScreenManager.StackChanged += (s, e) => stackChanges.Add(e.Added);

            var bottom = (ProbeScreen)factory.GetScreen("Probe");
            engine.ScreenManager.AddScreen(bottom);
            Frames(engine, 20);
            // The first 20 frames carry the screen through its entry animation to Active.
            Assert.Equal(new[] { "AnimationIn", "Added", "Active" }, bottom.Log);

            var popup = (ProbeScreen)factory.GetScreen("Probe", true);
            engine.ScreenManager.AddScreen(popup);
            bottom.Inputs = bottom.Draws = 0;
            Frames(engine, 20);
            Assert.Equal(ScreenState.Active, popup.State);
            Assert.Equal(ScreenState.Inactive, bottom.State);
            Assert.Equal(0, bottom.Inputs);
            // Under the popup, the bottom screen is Inactive: it is drawn in all 20 frames but
            // gets no input.
            Assert.Equal(20, bottom.Draws);
            Assert.Same(popup, engine.ScreenManager.TopScreen);

            engine.ScreenManager.Deactivate();
            engine.ScreenManager.Activate(true);
            Assert.Equal(new[] { "Deactivated", "Activated" }, popup.Log.GetRange(popup.Log.Count - 2, 2).ToArray());

            popup.Exit(true, true);
            Frames(engine, 2);
            // Two frames after Exit, the popup is animating out. Twenty more frames hide it,
            // remove it from the stack and dispose it, and the bottom screen becomes Active again.
            Assert.Equal(ScreenState.AnimationOut, popup.State);
            Frames(engine, 20);
            Assert.Equal(new[] { "AnimationIn", "Added", "Active", "Deactivated", "Activated", "AnimationOut", "Hidden", "Removed" }, popup.Log);
            Assert.True(popup.IsDisposed);
            Assert.Equal(ScreenState.Active, bottom.State);
            // StackChanged reports two additions and then one removal.
            Assert.Equal(new[] { true, true, false }, stackChanges);

            // A screen that is not a popup hides the one beneath; exited without dispose it can
            // come back.
            var cover = (ProbeScreen)factory.GetScreen("Probe");
            engine.ScreenManager.AddScreen(cover);
            Frames(engine, 20);
            Assert.Equal(ScreenState.Hidden, bottom.State);
            cover.Exit(false, false);
            Assert.False(cover.IsDisposed);
            engine.ScreenManager.AddScreen(cover);
            Frames(engine, 20);
            Assert.Equal(ScreenState.Active, cover.State);
            Assert.Throws<KeyNotFoundException>(() => factory.GetScreen("Missing"));
        }

        [Fact]
        public void AssetManagerLoadsKeysAndPathsAndUnloadsWithItsContentManager()
        {
            var game = TestGame.Instance;
            var assets = new AssetManager(new Locator(), new ContentManager(game.Services, "Content"));

            var title = assets.LoadKey<Texture2D>("MainTitle");
            Assert.Equal(480, title.Width);
            // Loading by path returns the same instance as loading by key, so the two share one
            // cached asset.
            Assert.Same(title, assets.LoadPath<Texture2D>("Textures/MainTitle"));
            // Paths also load assets that have no key in the locator, here written with a
            // backslash.
            Assert.NotNull(assets.LoadPath<Texture2D>("LevelPics\\L0001"));
            Assert.NotNull(assets.LoadKey<SpriteFont>("RegularFont"));
            // Paths within a folder come back in the order their keys were added.
            Assert.Equal(new[] { "Textures/MainTitle", "Textures/BackBtn" }, assets.AssetLocator.GetAllAssetPathsWithinDir("Textures"));
            Assert.Throws<KeyNotFoundException>(() => assets.LoadKey<Texture2D>("Nothing"));

            assets.ContentManager.Unload();
            // Unloading the content manager disposes what it loaded, and the next load by key
            // gives a new texture.
            Assert.True(title.IsDisposed);
            Assert.NotSame(title, assets.LoadKey<Texture2D>("MainTitle"));
        }

        [Fact]
        public void MessageBoxesCloseWithTheirButtonsAndCachedMessagesShowInOrder()
        {
            ScreenFactory factory;
            var engine = NewEngine(out factory);
            var assets = new AssetManager(new Locator(), engine.Content);
            MessageBox.Initialize(assets.LoadKey<SpriteFont>("RegularFont"), engine);
            MessageBox.SetMsgScreenFactory(null);

            var results = new List<DialogResult>();
            var box = MessageBox.Show("Reset Progress?\nCurrent hints will NOT be lost!", MessageBoxButtons.YesNo);
            box.Closing += (s, e) => results.Add(e.DialogResult);
            Frames(engine, 15);
            Assert.Same(box, engine.ScreenManager.TopScreen);
            Assert.True(box.IsPopup);

            // The buttons sit side by side at the bottom of the panel: Yes on the left.
            Action<TimeSpan> frame = t => engine.Update(t);
            // The tap lands where the Yes button sits on the panel. The box closes with Yes and
            // leaves the stack empty.
            InputTests.Tap(TestGame.Instance, frame, new Vector2(140, 470));
            Frames(engine, 15);
            Assert.Equal(new[] { DialogResult.Yes }, results);
            Assert.Null(engine.ScreenManager.TopScreen);

            var backBox = MessageBox.Show("Activate 1 hint?", MessageBoxButtons.OKCancel, true);
            backBox.Closing += (s, e) => results.Add(e.DialogResult);
            Frames(engine, 15);
            // Closing this box with a tap at (50, 295) reports DialogResult.None.
            InputTests.Tap(TestGame.Instance, frame, new Vector2(50, 295));
            Frames(engine, 15);
            Assert.Equal(new[] { DialogResult.Yes, DialogResult.None }, results);

            MsgCache.Instance.AddMsg("first");
            MsgCache.Instance.AddMsg("second");
            // ShowNextMsg takes one cached message off the queue and ShowAllMsgs takes the rest,
            // so both message boxes end up on the screen stack.
            MsgCache.Instance.ShowNextMsg();
            Assert.Equal(1, MsgCache.Instance.Count);
            MsgCache.Instance.ShowAllMsgs();
            Assert.Equal(0, MsgCache.Instance.Count);
            var shown = engine.ScreenManager.GetScreens();
            Assert.Equal(2, shown.Length);
        }

        [Fact]
        public void AsyncActionCompletesOnTheBeginningThreadAndReportsCancel()
        {
            // The host stand-in's game-thread context, which runs posted work between frames.
            var context = new Host.UiSynchronizationContext();
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                var gameThread = Thread.CurrentThread.ManagedThreadId;
                var workerThread = 0;
                var statuses = new List<ResultStatus>();
                var completedOn = new List<int>();
                // The gate keeps the cancelled action's work running until after Cancel is called,
                // so cancellation arrives mid-run.
                var gate = new ManualResetEventSlim();

                var ok = new AsyncAction(() => workerThread = Thread.CurrentThread.ManagedThreadId);
                // Each action reports its status once through Completed, and the ok action also
                // records the thread it completes on.
                ok.Completed += (s, e) => { statuses.Add(e.Status); completedOn.Add(Thread.CurrentThread.ManagedThreadId); };
                var cancelled = new AsyncAction(() => gate.Wait());
                cancelled.Completed += (s, e) => statuses.Add(e.Status);
                var failing = new AsyncAction(() => { throw new InvalidOperationException(); });
                failing.Completed += (s, e) => statuses.Add(e.Status);

                ok.Begin(null);
                cancelled.Begin(null);
                cancelled.Cancel();
                gate.Set();
                failing.Begin(null);
                // Completions are posted to the context, so they run only when RunPosted is
                // called. The loop polls for up to about two seconds until all three statuses
                // arrive.
                for (var i = 0; i < 200 && statuses.Count < 3; i++)
                {
                    Thread.Sleep(10);
                    context.RunPosted();
                }

                Assert.Equal(3, statuses.Count);
                Assert.Contains(ResultStatus.Ok, statuses);
                Assert.Contains(ResultStatus.Cancelled, statuses);
                Assert.Contains(ResultStatus.Error, statuses);
                Assert.NotEqual(gameThread, workerThread);
                // The work ran on another thread, while Completed ran on the game thread that
                // called Begin.
                Assert.Equal(new[] { gameThread }, completedOn);
            }
            finally
            {
                // The previous context is restored, so later code on this thread does not keep the
                // test's context.
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>
        /// An ad control holding one red 480 by 80 house ad, whose tap runs the given action.
        /// </summary>
        private class TestAdControl : AdControl
        {
            public TestAdControl(GlobalEngine.Base.Engine engine, SoundEffect click, Action tapped) : base(click)
            {
                var banner = new Texture(GlobalEngine.Helpers.VisualHelper.Instance.GetTexture2D(), engine.SpriteBatch) { Tint = Color.Red };
                banner.BoundingBox.Size = new Vector2(480, 80);
                AddAd(new HouseAd(banner, tapped, engine.InputManager));
            }
        }

        [Fact]
        public void HouseAdInAnAdControlIsDrawnAndItsTapRunsItsAction()
        {
            ScreenFactory factory;
            var engine = NewEngine(out factory);
            var taps = 0;
            var ads = new TestAdControl(engine, new AssetManager(new Locator(), engine.Content).LoadKey<SoundEffect>("Click"), () => taps++);
            var changes = 0;
            ads.ActiveAdChanged += (s, e) => changes++;
            Assert.False(ads.IsActive);
            ads.Enable();
            Assert.True(ads.IsActive);
            Assert.Equal(new Int2(480, 80), ads.Size);
            // Placed at (0, 600), the 80-high banner covers (240, 640), its centre. That is where
            // the red pixel is read and where the taps land.
            ads.SetAdTopLeftPos(new Int2(0, 600));

            Action<TimeSpan> frame = t => { engine.InputManager.Update(t); ads.Update(t); ads.HandleInput(); };
            TestGame.Instance.Step(1, frame, () => { engine.SpriteBatchManager.Begin(); ads.Draw(Color.White); engine.SpriteBatchManager.End(); });
            Assert.Equal(Color.Red, TestGame.Instance.Pixel(240, 640));
            InputTests.Tap(TestGame.Instance, frame, new Vector2(240, 640));
            Assert.Equal(1, taps);

            // Once disabled, the ad ignores the tap. Enable and Disable account for the two
            // ActiveAdChanged events.
            ads.Disable();
            InputTests.Tap(TestGame.Instance, frame, new Vector2(240, 640));
            Assert.Equal(1, taps);
            Assert.Equal(2, changes);
        }
    }
}
