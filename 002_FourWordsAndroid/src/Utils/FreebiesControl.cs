/*
 * Android implementation of the freebies control's two external tasks, both of which need a
 * network. The review task opens the game's store listing through a market URI, and the like task
 * opens the social page through FacebookPage. Each returns true only after starting an activity
 * and returns false when no network is available, so the base control can tell whether the task
 * was started.
 */
using System;
using Android.Content;
using Android.Net;
using FourWordsLibrary.Controllers;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using FourWordsLibrary.GameUtils;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngineAndroid.Helpers;
using Microsoft.Xna.Framework;

namespace FourWordsAndroid.Utils
{
    class FreebiesControl : FreebiesControlBase
    {
        private readonly NetworkHelper _networkHelper;

        public FreebiesControl(FreebiesView freebiesView, SettingsStorage settingsStorage,
            HintManager hintManager, AssetManager assetManager, NetworkHelper networkHelper)
            : base(freebiesView, settingsStorage, hintManager, assetManager)
        {
            _networkHelper = networkHelper;
        }

        /// <summary>
        /// The network check happens before the intent is built, so nothing is launched while
        /// offline.
        /// </summary>
        public override bool StartReviewTask()
        {
            bool isNetworkAvailable = _networkHelper.GetIsNetworkAvailable();

            if (isNetworkAvailable)
            {
                var intent = new Intent(Intent.ActionView);
                // The market scheme makes Android route the request to an installed store app.
                intent.SetData(Android.Net.Uri.Parse("market://details?id=com.zenrolio.picwords"));

                Microsoft.Xna.Framework.Game.Activity.StartActivity(intent);

                return true;
            }
            return false;
        }

        public override bool StartFacebookLikeTask()
        {
            // This delegates to FacebookPage, so its network check and true or false result are
            // the same as for the ad banner and the main menu.
            return FacebookPage.LaunchPage(_networkHelper);
        }
    }
}
