/*
 * Runs a puzzle level: a GameView draws it and a GameControl drives it, fed by the engine's game
 * store, hint manager, asset manager, settings and input. The pack to play arrives as the screen
 * argument and is handed to the control straight after construction. Update advances the control
 * before the view, and both are skipped while another screen covers this one. The control's help
 * event posts the current level and words through the Android activity when a network is
 * available.
 */
using System;
using GlobalEngine.Base;
using FourWordsLibrary.Utils;
using GlobalEngine.ScreenUtils;
using GlobalEngine.Visual;
using FourWordsLibrary.Views;
using FourWordsLibrary.Controllers;
using FourWordsAndroid.Utils;
using FourWordsLibrary.Model;
using Microsoft.Xna.Framework;
using FourWordsLibrary;

namespace FourWordsAndroid.Screens
{
    public class GameScreen : Screen, IHandleBackKeyPress
    {
        private readonly GameControl _gameControl;
        private readonly GameView _gameView;
        private readonly Microsoft.Xna.Framework.Audio.SoundEffect _click;

        public GameScreen(Engine engine, object obj) : base(engine, obj)
        {
            BoundingBox.Rectangle = ((WordEngineBase)engine).ScreenSizeManager.ScreenSize;
            // The click sound is loaded once here and reused on every back press.
            _click = ((WordEngineBase)engine).AssetManager.LoadKey<Microsoft.Xna.Framework.Audio.SoundEffect>("Click");
            _gameView = new GameView(((WordEngineBase) engine).AssetManager, engine.InputManager, this);
            // The factory lambda returns a new AssetManager over a fresh ContentManager rooted at
            // "Content" on each call, sharing only the engine's asset locator, so the control can
            // load content separately from the engine's main manager.
            _gameControl = new GameControl(_gameView, ((WordEngineBase)engine).GameStore, ((WordEngineBase)engine).HintManager,
                ((WordEngineBase)engine).AssetManager,
                () => new GlobalEngine.AssetUtils.AssetManager(((WordEngineBase)engine).AssetManager.AssetLocator,
                    new Microsoft.Xna.Framework.Content.ContentManager(engine.ServiceProvider) { RootDirectory = "Content" }), ((WordEngineBase)(engine)).SettingsStorage, engine.InputManager);
            // If the argument is not a PackManager, the cast yields null and that null is what the
            // control receives.
            _gameControl.SetPack(obj as PackManager);
            _gameControl.FacebookBtnClicked += (sender, args) =>
            {
                bool isNetworkAvailable = ((WordEngine) engine).NetworkHelper.GetIsNetworkAvailable();

                if (isNetworkAvailable)
                {
                    // The help arguments are read at click time, so they describe whichever level
                    // is showing when the button is pressed.
                    FBHelpArgs helpArgs = _gameControl.GetFBHelpArgs();

                    (Microsoft.Xna.Framework.Game.Activity as Activity1).PostToFacebook(FacebookLinkHelper.GetHelpParams(helpArgs.LevelId, helpArgs.Words));
                }
                else
                    GlobalEngine.MsgBoxUtils.MessageBox.Show(GlobalEngine.VarStorageUtils.Consts.Get<string>("NoInternetMsg"), GlobalEngine.MsgBoxUtils.MessageBoxButtons.Ok);
            };
        }

        public override void Update(TimeSpan elapsedGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(elapsedGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Skipping both updates while covered freezes the game state behind popups such as the
            // hint store.
            if (!coveredByOtherScreen)
            {
                // The control updates first so the view draws from state already advanced this
                // frame.
                _gameControl.Update(elapsedGameTime);

                _gameView.Update(elapsedGameTime);
            }
        }

        public override void Draw(Color tint)
        {
            SpriteBatchManager.Begin();

            _gameView.Draw(tint);

            DrawFade(Color.Black);

            SpriteBatchManager.End();
        }

        public override void HandleInput()
        {
            _gameControl.HandleInput();
        }

        public void HandleBackKeyPress()
        {
            GlobalEngine.Base.SoundManager.Instance.PlayEffect(_click);
            // Unlike the other screens here, this one exits with false as the first argument.
            Exit(false, true);
        }
    }
}
