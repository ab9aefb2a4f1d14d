/*
 * Builds the library's word engine on the shared TestGame's GraphicsDevice and services, with
 * content read from "Content", and registers the screens the tests ask for by name. The "Play"
 * screen ties the engine's shared managers together: a GameView draws the level, and a GameControl
 * drives it from the same asset, input, hint, settings and store objects. The "LevelSuccess"
 * screen is the library's own base screen with nothing added.
 */
using System.Linq;
using FourWordsLibrary;
using FourWordsLibrary.Controllers;
using FourWordsLibrary.Screens;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.ScreenUtils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace FourWords.Tests.Harness
{
    /// <summary>
    /// The game library's engine over the shipped content and data, with a screen that hosts the
    /// game view and its control, and the library's own level success screen.
    /// </summary>
    public class TestWordEngine : WordEngineBase
    {
        public sealed override AssetManager AssetManager { get; protected set; }

        public TestWordEngine()
            : base(TestGame.Instance.GraphicsDevice, TestGame.Instance.Services, "Content")
        {
            // The level ids come from PackManager, so this line relies on the base constructor
            // having set it up first.
            AssetManager = new AssetManager(new AssetLocator(PackManager.LevelPack.Levels.Select(level => level.Id).ToList()), Content);
            // A store whose IsEnabled is false, passed on to every GameControl the Play screen
            // builds.
            GameStore = new NoStore();
            var factory = new ScreenFactory(this);
            factory.AddScreen("Play", typeof(PlayScreen));
            factory.AddScreen("LevelSuccess", typeof(SuccessScreen));
            // PlayTests gets its screens through this factory by the keys registered above.
            ScreenManager.ScreenFactory = factory;
        }

        private class NoStore : GameStoreBase
        {
            public override bool IsEnabled { get { return false; } }
        }

        public class PlayScreen : Screen
        {
            public GameView View { get; private set; }
            public GameControl Control { get; private set; }

            public PlayScreen(GlobalEngine.Base.Engine engine, object obj) : base(engine, obj)
            {
                var wordEngine = (WordEngineBase)engine;
                View = new GameView(wordEngine.AssetManager, engine.InputManager, this);
                // The lambda gives each call its own AssetManager over a new ContentManager rooted
                // at "Content", sharing only the engine's AssetLocator.
                Control = new GameControl(View, wordEngine.GameStore, wordEngine.HintManager, wordEngine.AssetManager,
                    () => new AssetManager(wordEngine.AssetManager.AssetLocator, new ContentManager(engine.ServiceProvider) { RootDirectory = "Content" }),
                    wordEngine.SettingsStorage, engine.InputManager);
                Control.SetPack(wordEngine.PackManager);
            }

            public override void Draw(Color tint)
            {
                SpriteBatchManager.Begin();
                View.Draw(tint);
                SpriteBatchManager.End();
            }

            public override void HandleInput()
            {
                Control.HandleInput();
            }
        }

        public class SuccessScreen : LevelSuccessScreenBase
        {
            /// <summary>
            /// Passes null as the base screen's third argument.
            /// </summary>
            public SuccessScreen(GlobalEngine.Base.Engine engine, object obj) : base(engine, obj, null)
            {
            }
        }
    }
}
