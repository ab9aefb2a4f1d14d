/*
 * Hosts the full-screen freebies view and passes its input to a platform control that can open
 * network-backed tasks. The constructor builds the view first, because the control is created
 * around it together with the engine's settings storage, hint manager, asset manager and network
 * helper. Draw renders the view and then the fade inside one sprite batch. The engine is cast to
 * both WordEngineBase and WordEngine, so it must be a WordEngine or construction throws.
 */
using GlobalEngine.Base;
using FourWordsAndroid.Utils;
using FourWordsLibrary.Utils;
using GlobalEngine.ScreenUtils;
using FourWordsLibrary.Views;
using Microsoft.Xna.Framework;
using FourWordsLibrary;
using Screen = GlobalEngine.ScreenUtils.Screen;

namespace FourWordsAndroid.Screens
{
    public class FreebiesScreen : Screen, IHandleBackKeyPress
    {
        private readonly Microsoft.Xna.Framework.Audio.SoundEffect _click;
        private readonly FreebiesView _freebiesView;
        private readonly FreebiesControl _freebiesControl;

        public FreebiesScreen(Engine engine, object obj) : base(engine, obj)
        {
            // Sizing the bounding box to the full screen makes the screen cover the whole display.
            BoundingBox.Rectangle = ((WordEngineBase) engine).ScreenSizeManager.ScreenSize;

            _click = ((WordEngineBase) engine).AssetManager.LoadKey<Microsoft.Xna.Framework.Audio.SoundEffect>("Click");

            _freebiesView = new FreebiesView(((WordEngineBase)engine).AssetManager, engine.InputManager, this);

            _freebiesControl = new FreebiesControl(_freebiesView, ((WordEngineBase)engine).SettingsStorage,
                ((WordEngineBase) engine).HintManager, ((WordEngineBase)engine).AssetManager,
                ((WordEngine) engine).NetworkHelper);
        }

        public override void Draw(Color tint)
        {
            SpriteBatchManager.Begin();

            _freebiesView.Draw(tint);

            // Drawn after the view so the black fade lies over it during transitions.
            DrawFade(Color.Black);

            SpriteBatchManager.End();
        }

        public override void HandleInput()
        {
            _freebiesControl.HandleInput();
        }

        public void HandleBackKeyPress()
        {
            // The click plays before Exit so the sound is started while the screen is still
            // active.
            GlobalEngine.Base.SoundManager.Instance.PlayEffect(_click);

            Exit(true, true);
        }
    }
}
