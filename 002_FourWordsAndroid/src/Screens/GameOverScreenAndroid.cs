/*
 * Adds Android back-key handling and a social share action to the shared game-over screen. The
 * share handler is only wired when the screen's argument is a PackManager, and it uses that pack's
 * level total to build the post. Each click checks the network at that moment; with no connection
 * it shows the stored no-internet message instead of posting.
 */
using FourWordsAndroid.Utils;
using FourWordsLibrary.Model;
using FourWordsLibrary.Screens;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.Base;
using GlobalEngine.MsgBoxUtils;
using GlobalEngine.ScreenUtils;

namespace FourWordsAndroid.Screens
{
    public class GameOverScreenAndroid : GameOverScreen, IHandleBackKeyPress
    {
        public GameOverScreenAndroid(Engine engine, object obj) : base(engine, obj)
        {
            var packManager = obj as PackManager;
            // Any other argument, including null, leaves the woohoo button without this handler.
            if (packManager != null)
                GameOverView.WoohooBtnClicked += (sender, args) =>
                {
                    // Checked on every click rather than once in the constructor, so a connection
                    // that appears later is picked up.
                    bool isNetworkAvailable = ((WordEngine) engine).NetworkHelper.GetIsNetworkAvailable();

                    if (isNetworkAvailable)
                    {
                        (Microsoft.Xna.Framework.Game.Activity as Activity1).PostToFacebook(FacebookLinkHelper.GetWoohooParams(packManager.TotalLevels));
                    }
                    else
                        GlobalEngine.MsgBoxUtils.MessageBox.Show(GlobalEngine.VarStorageUtils.Consts.Get<string>("NoInternetMsg"), MessageBoxButtons.Ok);
                };
        }

        public void HandleBackKeyPress()
        {
            // Click is the sound supplied by the base game-over screen.
            SoundManager.Instance.PlayEffect(Click);
            Exit(true, true);
        }
    }
}
