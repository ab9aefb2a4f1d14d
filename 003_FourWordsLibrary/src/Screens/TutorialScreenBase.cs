/*
 * Shows a tutorial view and ties it to the screen lifecycle. The constructor loads the click sound
 * and builds the view. Update passes time to the view only while no other screen has focus, and
 * Draw renders the view and then the fade in one sprite batch. HandleInput forwards to the view
 * whatever the focus. Unlike GameOverScreen, it sets neither IsPopup nor the bounding box.
 */
using System;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace FourWordsLibrary.Screens
{
    /// <summary>
    /// Represents the help window.
    /// </summary>
    public class TutorialScreenBase : GlobalEngine.ScreenUtils.Screen
    {
        #region Fields

        private readonly TutorialView _tutorialView;

        #endregion

        #region Properties

        /// <summary>
        /// The sound that is played when the player
        /// clicks a button.
        /// </summary>
        protected SoundEffect Click { get; private set; }

        #endregion

        #region Constructors

        public TutorialScreenBase(Engine engine, object obj)
            : base(engine, obj)
        {
            // The engine is cast to WordEngineBase twice, and either cast throws
            // InvalidCastException for any other engine type.
            Click = ((WordEngineBase) engine).AssetManager.LoadKey<SoundEffect>("Click");

            _tutorialView = new TutorialView(this, ((WordEngineBase) engine).AssetManager, engine.InputManager);
        }

        #endregion

        #region General Use

        public override void Update(TimeSpan elapsedGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(elapsedGameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!otherScreenHasFocus)
                _tutorialView.Update(elapsedGameTime);
        }

        public override void Draw(Color tint)
        {
            SpriteBatchManager.Begin();

            _tutorialView.Draw(tint);
            DrawFade(Color.Black);

            SpriteBatchManager.End();
        }

        public override void HandleInput()
        {
            _tutorialView.HandleInput();
        }

        #endregion
    }
}
