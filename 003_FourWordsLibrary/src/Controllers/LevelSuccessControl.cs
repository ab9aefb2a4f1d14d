/*
 * Controls the level-success screen: on creation it plays one sound, chosen by whether hints were
 * added, and clicking the next-level button plays a click and exits the screen. Update only ticks
 * its own modifiers manager, and input goes only to the next-level button.
 */
using System;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.ModifierUtils;
using GlobalEngine.TouchInput;
using Microsoft.Xna.Framework.Audio;

namespace FourWordsLibrary.Controllers
{
    public class LevelSuccessControl : IUpdateable, IInputHandler
    {
        private readonly LevelSuccessView _levelSuccessView;
        private AssetManager _assetManager;

        private readonly ModifiersManager _modifiersManager = new ModifiersManager();

        public LevelSuccessControl(LevelSuccessView levelSuccessView, LevelSuccessArgs levelSuccessArgs, AssetManager assetManager)
        {
            _assetManager = assetManager;
            _levelSuccessView = levelSuccessView;
            _levelSuccessView.NextLvlBtn.InputDetector.Clicked += (sender, args) => ContinueBtnClicked();

            // The "GameOver" sound key is used when hints were added, otherwise "LevelSuccess".
            var successSound = assetManager.LoadKey<SoundEffect>(levelSuccessArgs.HintsAdded ? "GameOver" : "LevelSuccess");
            SoundManager.Instance.PlayEffect(successSound);
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            _modifiersManager.Update(elapsedGameTime);
        }

        public void HandleInput()
        {
            _levelSuccessView.NextLvlBtn.HandleInput();
        }

        /// <summary>
        /// Exiting this screen changes the screen stack, which is what GameControl's success state
        /// waits for before returning to play.
        /// </summary>
        protected virtual void ContinueBtnClicked()
        {
            SoundManager.Instance.PlayEffect(_assetManager.LoadKey<SoundEffect>("Click"));
            _levelSuccessView.Screen.Exit(true, true);
        }
    }
}
