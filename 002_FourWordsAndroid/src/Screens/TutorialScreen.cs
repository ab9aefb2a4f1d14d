/*
 * Android tutorial screen that adds only back-key handling to the shared tutorial base: it plays
 * the base's click sound, then exits the screen.
 */
using GlobalEngine.Base;
using FourWordsAndroid.Utils;
using FourWordsLibrary.Utils;
using GlobalEngine.ScreenUtils;
using GlobalEngine.VarStorageUtils;
using FourWordsLibrary.Model;
using FourWordsLibrary.Screens;
using FourWordsLibrary.Views;
using Microsoft.Xna.Framework;
using MessageScreen = GlobalEngine.MsgBoxUtils.MessageScreen;

namespace FourWordsAndroid.Screens
{
    public class TutorialScreen : TutorialScreenBase, IHandleBackKeyPress
    {
        public TutorialScreen(Engine engine, object obj) : base(engine, obj)
        {
        }

        public void HandleBackKeyPress()
        {
            // Click comes from TutorialScreenBase, which loads it, so nothing is loaded here.
            GlobalEngine.Base.SoundManager.Instance.PlayEffect(Click);
            Exit(true, true);
        }
    }
}
