/*
 * Opens the game's social page in whatever app handles a view intent for its address. The method
 * first checks the network and returns false without starting anything if none is available.
 */
using Android.Content;
using Android.Net;
using GlobalEngineAndroid.Helpers;
using Microsoft.Xna.Framework;

namespace FourWordsAndroid.Utils
{
    static class FacebookPage
    {
        public static bool LaunchPage(NetworkHelper networkHelper)
        {
            bool isNetworkAvailable = networkHelper.GetIsNetworkAvailable();

            if (isNetworkAvailable)
            {
                var intent = new Intent(Intent.ActionView);
                intent.SetData(Uri.Parse("https://www.facebook.com/soldaza"));
                // Starting the intent from the current game activity hands control to the browser
                // or the social app.
                Microsoft.Xna.Framework.Game.Activity.StartActivity(intent);
                return true;
            }
            return false;
        }
    }

}
