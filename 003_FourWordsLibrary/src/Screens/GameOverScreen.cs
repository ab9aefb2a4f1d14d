/*
 * Shows a full-screen popup that hands a PackManager to a GameOverView and runs that view every
 * frame. The constructor loads the click sound and builds the view. Update passes time to the view
 * only while this screen is neither unfocused nor covered. Draw renders the view and then the fade
 * in one sprite batch, and HandleInput forwards to the view.
 */
using System;
using FourWordsLibrary.Model;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace FourWordsLibrary.Screens
{
    /// <summary>
    /// Represents the Game Over window.
    /// </summary>
    public class GameOverScreen : GlobalEngine.ScreenUtils.Screen
    {
        #region Properties

        /// <summary>
        /// The view for this screen.
        /// </summary>
        protected GameOverView GameOverView { get; private set; }

        /// <summary>
        /// The sound that is played when the player
        /// clicks a button.
        /// </summary>
        protected SoundEffect Click { get; private set; }

        #endregion

        #region Constructors

        public GameOverScreen(Engine engine, object obj)
            : base(engine, obj)
        {
            IsPopup = true;

            // The engine must be a WordEngineBase; for any other engine type this cast throws
            // InvalidCastException.
            var wordEngine = (WordEngineBase)engine;

            BoundingBox.Rectangle = wordEngine.ScreenSizeManager.ScreenSize;

            Click = wordEngine.AssetManager.LoadKey<SoundEffect>("Click");

            // obj is cast with as, so an argument that is not a PackManager reaches the view as
            // null instead of throwing here.
            GameOverView = new GameOverView(this, wordEngine.AssetManager, engine.InputManager, obj as PackManager);
        } 

        #endregion

        #region General Use

        public override void Update(TimeSpan elapsedGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(elapsedGameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!otherScreenHasFocus && !coveredByOtherScreen)
            {
                GameOverView.Update(elapsedGameTime);
            }
        }

        public override void Draw(Color tint)
        {
            SpriteBatchManager.Begin();

            GameOverView.Draw(tint);
            DrawFade(Color.Black);

            SpriteBatchManager.End();
        }

        public override void HandleInput()
        {
            GameOverView.HandleInput();
        }

        #endregion
    }
}
