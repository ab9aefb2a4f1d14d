/*
 * Hosts the game in an Android activity. On creation it starts crash reporting, connects Play
 * billing, builds the game, puts its window in a relative layout and runs it. Lifecycle callbacks
 * are passed on as Resume and Stop events for game code to subscribe to. Facebook posting has two
 * steps: PostToFacebook stores the feed parameters and opens a publish session if needed, and
 * PostStatusUpdate shows the feed dialog once the session holds the permission, either at once or
 * after the login result returns through OnActivityResult.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Widget;
using Microsoft.Xna.Framework;
using Com.Bugsense.Trace;
using System;
using play.billing.v3;

namespace FourWordsAndroid
{
	[Activity (Label = "Pic Words", MainLauncher = true, Icon = "@drawable/icon", Theme = "@style/Theme.Splash", AlwaysRetainTaskState = true, LaunchMode = global::Android.Content.PM.LaunchMode.SingleTask, ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class Activity1 : AndroidGameActivity, IPlayListener
    {
        public BillingService BillingService { get; private set; }
        
        public event EventHandler Resume;
        public event EventHandler Stop;
        public event EventHandler BillingActivityReturned;

        public Location Location { get; private set; }

        private string appId = "YOUR_FACEBOOK_APP_ID";
        public RelativeLayout View { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            BugSenseHandler.InitAndStartSession(this, "YOUR_BUGSENSE_API_KEY");

            BillingService = new BillingService(this, this, "YOUR_PLAY_BILLING_PUBLIC_KEY");
            BillingService.Connect();

            // Game1.Initialize casts Game.Activity to Activity1 and subscribes to Resume and Stop,
            // so this must be set before the game runs.
            Game.Activity = this;
            var game = new Game1();

            View = new RelativeLayout(this);
            // The game's window is the only child of the layout that becomes the content view.
            View.AddView(game.Window);

            SetContentView(View);
            game.Run();
        }

		protected override void OnStart ()
		{
		    base.OnStart ();

			BugSenseHandler.StartSession (this);
		}

        protected override void OnResume()
        {
            base.OnResume();

            // The event is null until Game1.Initialize has subscribed, so an early resume raises
            // nothing.
            if (Resume != null)
            {
                Resume(this, EventArgs.Empty);
            }
        }

        protected override void OnStop()
        {
            base.OnStop();

			BugSenseHandler.CloseSession (this);

            if (Stop != null)
            {
                Stop(this, EventArgs.Empty);
            }
        }

        protected override void OnDestroy()
        {
            if (BillingService != null) BillingService.Dispose();

            base.OnDestroy();
        }

        /// <summary>
        /// These IPlayListener callbacks do nothing; connection state is not tracked here.
        /// </summary>
        public void Connected()
        {
        }

        public void Disconnected()
        {
            
        }

        public void PostToFacebook(List<KeyValuePair<string, string>> bundleParams)
        {
            // A new call replaces any bundle still waiting to be posted.
            _facebookBundle = new Android.OS.Bundle();
            foreach (var keyValuePair in bundleParams)
            {
                _facebookBundle.PutString(keyValuePair.Key, keyValuePair.Value);
            }
            
            var session = Xamarin.FacebookBinding.Session.ActiveSession;
            // Without an active session, one is built for the app id and made the shared active
            // session.
            if (session == null)
            {
                session = new Xamarin.FacebookBinding.Session.Builder(this).SetApplicationId(appId).Build();
                Xamarin.FacebookBinding.Session.ActiveSession = session;
            }
           
            // Opening for publish starts a login whose result comes back through OnActivityResult,
            // which then calls PostStatusUpdate.
            if (!session.IsOpened)
            {
                var openRequest = new Xamarin.FacebookBinding.Session.OpenRequest(this);
                openRequest.SetPermissions(new List<string>() { permission });
                openRequest.SetLoginBehavior(Xamarin.FacebookBinding.SessionLoginBehavior.SsoWithFallback);
                session.OpenForPublish(openRequest);
            }
            else
            {
                PostStatusUpdate();
            }

        }

        private string permission = "publish_stream";
        private Android.OS.Bundle _facebookBundle;

        private void PostStatusUpdate()
        {
            // Posts only when a bundle is pending and the permission was granted; otherwise the
            // bundle stays pending for a later result.
            if (_facebookBundle != null && Xamarin.FacebookBinding.Session.ActiveSession.Permissions.Contains(permission))
            {
                var dlg = (new Xamarin.FacebookBinding.Widget.WebDialog.FeedDialogBuilder(this, Xamarin.FacebookBinding.Session.ActiveSession, _facebookBundle)).Build(); 
                dlg.Window.SetFlags(WindowManagerFlags.Fullscreen,
                    WindowManagerFlags.Fullscreen);
                dlg.Show();
                // Clearing the bundle means each PostToFacebook call shows the dialog at most
                // once.
                _facebookBundle = null;
            }
        }

        protected override void OnActivityResult(Int32 requestCode, Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Billing gets the result first; if it claims it, the Facebook session never sees it.
            var billingHandled = BillingService.HandleActivityResult(requestCode, (int)resultCode, data);
            if (billingHandled)
            {
                if (BillingActivityReturned != null) BillingActivityReturned(this, EventArgs.Empty);
                return;
            }

            var fbSession = Xamarin.FacebookBinding.Session.ActiveSession;
            // If the session accepts the result, a post that was waiting for login is now
            // attempted.
            var sessionHandled = fbSession.OnActivityResult(this, requestCode, (int)resultCode, data);
            if (sessionHandled)
            {
                PostStatusUpdate();
            }
        }
    }    
}
