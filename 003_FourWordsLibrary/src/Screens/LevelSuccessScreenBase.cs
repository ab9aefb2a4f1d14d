/*
 * Shows the level-success popup. When constructed, it chooses either a view that carries ads or a
 * plain view, and pairs that view with a LevelSuccessControl built from the same LevelSuccessArgs.
 * Ads are used only when the settings report no in-app purchase and an AdControl was supplied.
 * That choice is kept in _adsEnabled and decides whether Update and Draw also run the ad control.
 * The control and view update only while no other screen has focus, and input goes to the ad view,
 * when there is one, before the control.
 */
using FourWordsLibrary.Model;
using FourWordsLibrary.Views;
using GlobalEngine.AdUtils;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Controllers;

namespace FourWordsLibrary.Screens
{
    /// <summary>
    /// A gamestate which displays the animation
    /// shown when a user successfully completes
    /// a level.
    /// </summary>
    public abstract class LevelSuccessScreenBase : GlobalEngine.ScreenUtils.Screen
    {
        #region Fields

        private readonly LevelSuccessView _levelSuccessView;

        private readonly LevelSuccessControl _levelSuccessControl;

        /// <summary>
        /// Set once in the constructor and true only when the ad view was built, so a true value
        /// also means _adControl is not null.
        /// </summary>
        private readonly bool _adsEnabled;

        private readonly AdControl _adControl;

        #endregion

        #region Properties

        /// <summary>
        /// The sound that is played when the player
        /// clicks a button.
        /// </summary>
        protected SoundEffect Click { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a LevelSuccessState.
        /// </summary>
        /// <param name="engine">The game.</param>
        /// <param name="obj">The LevelSuccessArgs object created
        /// when switching to this state.</param>
        /// <exception cref="InvalidCastException">The supplied argument is not
        /// of the correct type.</exception>
        public LevelSuccessScreenBase(Engine engine, object obj, AdControl adControl)
            : base(engine, obj)
        {
            _adControl = adControl;

            IsPopup = true;
            var wordEngine = (WordEngineBase)engine;

            BoundingBox.Rectangle = wordEngine.ScreenSizeManager.ScreenSize;
            Click = wordEngine.AssetManager.LoadKey<SoundEffect>("Click");

            var levelSuccessArgs = (LevelSuccessArgs)obj;

            if (!wordEngine.SettingsStorage.UserMadeIAP && _adControl != null)
            {
                _adsEnabled = true;

                // Disposes the ad view when the screen leaves the screen stack; the lambda reads
                // _levelSuccessView when the event fires, and by then the assignment below has
                // already run.
                RemovedFromScreenStack += (sender, args) => { ((LevelSuccessAdView)_levelSuccessView).Dispose(); };
                _levelSuccessView = new LevelSuccessAdView(
                    this, 
                    levelSuccessArgs, 
                    wordEngine.AssetManager, 
                    engine.InputManager,
                    _adControl);
            }
            else
            {
                _adsEnabled = false;

                _levelSuccessView = new LevelSuccessView(
                    this,
                    levelSuccessArgs, 
                    wordEngine.AssetManager, 
                    engine.InputManager);
            }

            _levelSuccessControl = new LevelSuccessControl(
                _levelSuccessView, 
                levelSuccessArgs, 
                wordEngine.AssetManager);
        }

        #endregion

        #region General Use

        public override void Update(TimeSpan elapsedGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(elapsedGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The ad control is updated on every frame whatever the focus, unlike the control and
            // view below.
            if (_adsEnabled)
            {
                _adControl.Update(elapsedGameTime);
            }

            if (!otherScreenHasFocus)
            {
                _levelSuccessControl.Update(elapsedGameTime);
                _levelSuccessView.Update(elapsedGameTime);
            }
        }

        public override void Draw(Color tint)
        {
            SpriteBatchManager.Begin();
            _levelSuccessView.Draw(tint);
            DrawFade(Color.Black);
            SpriteBatchManager.End();

            // The ad is drawn in its own sprite batch after the fade, so it sits on top of the
            // faded level-success view.
            if (_adsEnabled)
            {
                SpriteBatchManager.Begin();
                _adControl.Draw(tint);
                SpriteBatchManager.End();
            }
        }

        public override void HandleInput()
        {
            // as yields null for the plain view, so only the ad view gets input here.
            var adView = _levelSuccessView as LevelSuccessAdView;

            if (adView != null)
                adView.HandleInput();

            _levelSuccessControl.HandleInput();
        }

        #endregion
    }
}
