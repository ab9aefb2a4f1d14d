/*
 * Shows the hint store as a popup over the current screen and connects it to Android billing
 * through the game activity and the engine. Only the view is updated each frame; the control
 * handles input and decides whether the screen may close. A back press closes the screen only when
 * the control reports that it can exit, so the screen stays open while the control says no.
 */
using FourWordsAndroid.Utils;
using FourWordsAndroid.HintStoreController;
using FourWordsLibrary.Views;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using GlobalEngine.ScreenUtils;
using FourWordsLibrary.Utils;
using System;
using FourWordsLibrary;
using Screen = GlobalEngine.ScreenUtils.Screen;

namespace FourWordsAndroid.Screens
{
    public class HintStoreScreen : Screen, IHandleBackKeyPress
    {
        private readonly HintStoreView _hintStoreView;
        private HintStoreControl _hintStoreControl;
        private Microsoft.Xna.Framework.Audio.SoundEffect _click;
        private WordEngine _wordEngine;

        public HintStoreScreen(Engine engine, object obj) : base(engine, obj)
        {
            // Kept as a field because the control needs the concrete WordEngine, not just the base
            // engine.
            _wordEngine = (WordEngine)engine;

            BoundingBox.Rectangle = ((WordEngineBase)engine).ScreenSizeManager.ScreenSize;

            _click = ((WordEngineBase)engine).AssetManager.LoadKey<Microsoft.Xna.Framework.Audio.SoundEffect>("Click");

            _hintStoreView = new HintStoreView(((WordEngineBase)engine).AssetManager, engine.InputManager,
                this);

            // The current game activity is cast to Activity1, so this throws if another activity
            // type is running.
            _hintStoreControl = new HintStoreControl(_hintStoreView, (Activity1)Microsoft.Xna.Framework.Game.Activity, _wordEngine);

            // Marking the screen as a popup lets the screen beneath remain visible behind it.
            IsPopup = true;
        }

        public override void Update(TimeSpan elapsedGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(elapsedGameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!coveredByOtherScreen)
            {
                _hintStoreView.Update(elapsedGameTime);
            }
        }

        public override void Draw(Color tint)
        {
            // This screen draws through SpriteBatch and the default fade, while the other screens
            // use SpriteBatchManager and a black fade.
            SpriteBatch.Begin();

            _hintStoreView.Draw(tint);

            DrawFade();

            SpriteBatch.End();
        }

        public override void HandleInput()
        {
            _hintStoreControl.HandleInput();
        }

        public void HandleBackKeyPress()
        {
            // When CanExit is false, the back press is ignored entirely, with no sound and no
            // exit.
            if (_hintStoreControl.CanExit())
            {
                GlobalEngine.Base.SoundManager.Instance.PlayEffect(_click);
                Exit(true, true);
            }
        }
    }
}
