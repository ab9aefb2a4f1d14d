/*
 * Android message box screen that loads the shared click sound into the base message screen and
 * routes the back key to the base's own back-button handling.
 */
using FourWordsAndroid.Utils;
using GlobalEngine.Base;
using GlobalEngine.MsgBoxUtils;
using FourWordsLibrary;

namespace FourWordsAndroid.Screens
{
    public class MsgScreenAndroid : MessageScreen, IHandleBackKeyPress
    {
        public MsgScreenAndroid(Engine engine, object obj)
            : base(engine, obj)
        {
            SetClickSound(((WordEngineBase) engine).AssetManager.LoadKey<Microsoft.Xna.Framework.Audio.SoundEffect>("Click"));
        }

        public void HandleBackKeyPress()
        {
            // This uses the base class's back behaviour, so it acts the same as the on-screen back
            // button.
            HandleBackBtnPress();
        }
    }
}
