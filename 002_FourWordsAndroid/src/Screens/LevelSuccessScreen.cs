/*
 * Android version of the level-success screen that passes the engine's ad control to the shared
 * base and closes on the back key with a click sound. The engine must be a WordEngine for the cast
 * to succeed.
 */
using GlobalEngine.Base;
using GlobalEngine.ScreenUtils;
using FourWordsLibrary.Views;
using Microsoft.Xna.Framework;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Screens;
using FourWordsAndroid.Utils;

namespace FourWordsAndroid.Screens
{
    public class LevelSuccessScreen : LevelSuccessScreenBase, IHandleBackKeyPress
    {
        public LevelSuccessScreen(Engine engine, object obj)
            : base(engine, obj, ((WordEngine)engine).AdControl)
        {}

        public void HandleBackKeyPress()
        {
            SoundManager.Instance.PlayEffect(Click);
            Exit(true, true);
        }
    }
}
