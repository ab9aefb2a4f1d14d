/*
 * Shows a splash view and starts loading once the screen first becomes active or inactive, then
 * replaces itself with the screen the factory returns for "Main". The constructor only builds the
 * view and the control and subscribes to StateChanged. The handler unsubscribes itself before
 * calling BeginLoading, so loading starts only once even if the state changes again. When the
 * control raises LoadingComplete, the main screen is added and this screen exits. Input is
 * ignored.
 */
#region Using Statements

using System;
using FourWordsLibrary.Controllers;
using FourWordsLibrary.Model;
using FourWordsLibrary.Screens;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.Base;
using GlobalEngine.ScreenUtils;
using Microsoft.Xna.Framework;

#endregion

namespace FourWordsLibrary.Screens
{
    public class SplashScreen : GlobalEngine.ScreenUtils.Screen
    {
        #region Fields

        private readonly SplashControl _splashControl;

        private readonly SplashView _splashView;

        private readonly WordEngineBase _engine;

        #endregion

        #region Constructors

        public SplashScreen(Engine engine, object obj)
            : base(engine, obj)
        {
            // Throws InvalidCastException if the engine is not a WordEngineBase; the field keeps
            // the cast engine so it can later be passed to BeginLoading.
            _engine = (WordEngineBase)engine;
            BoundingBox.Rectangle = _engine.ScreenSizeManager.ScreenSize;

            _splashView = new SplashView(_engine.AssetManager, this);
            _splashControl = new SplashControl();

            StateChanged += SplashScreenStateChanged;
        }
        #endregion

        #region General Use

        public override void Update(TimeSpan elapsedGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(elapsedGameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!otherScreenHasFocus)
            {
                _splashView.Update(elapsedGameTime);
            }
        }

        public override void Draw(Color tint)
        {
            SpriteBatchManager.Begin();
            _splashView.Draw(tint);
            DrawFade(Color.Black);
            SpriteBatchManager.End();
        }

        public override void HandleInput()
        {
        }

        private void SplashScreenStateChanged(object sender, ScreenStateChangedEventArgs e)
        {
            if (State == ScreenState.Active || State == ScreenState.Inactive)
            {
                StateChanged -= SplashScreenStateChanged;
                // Subscribing before BeginLoading means a completion raised during that call is
                // still caught.
                _splashControl.LoadingComplete += SplashControlLoadingComplete;
                _splashControl.BeginLoading(_engine);
            }
        }

        private void SplashControlLoadingComplete(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(ScreenManager.ScreenFactory.GetScreen("Main"));
            Exit(true, true);
        }

        #endregion
    }
}
