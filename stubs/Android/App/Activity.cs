// Stand-in for Android's Activity (Android.App): the lifecycle methods that the host stand-in
// calls as Android would, and the calls the app makes into Android. StartActivity prints the
// intent and, as if the other app came back at once, delivers OnStop, OnStart and OnResume;
// MoveTaskToBack prints and delivers OnStop, then OnStart and OnResume. As on Android, these
// come after the call has returned, through the UI thread's queue.
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        /// <summary>The view the activity shows, set by SetContentView.</summary>
        public View ContentView { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        /// <summary>Raised when an activity sets its content view; the host stand-in joins the game here.</summary>
        public static event EventHandler ContentViewSet;

        public void SetContentView(View view)
        {
            ContentView = view;
            if (ContentViewSet != null) ContentViewSet(this, EventArgs.Empty);
        }

        public void StartActivity(Intent intent)
        {
            Console.WriteLine("StartActivity: " + intent);
            Console.Out.Flush();
            // The other app takes the screen and comes straight back.
            LeaveAndReturn();
        }

        public bool MoveTaskToBack(bool nonRoot)
        {
            Console.WriteLine("MoveTaskToBack: the app goes to the background");
            Console.Out.Flush();
            LeaveAndReturn();
            return true;
        }

        private void LeaveAndReturn()
        {
            Action leaveAndReturn = () =>
            {
                PerformStop();
                PerformStart();
                PerformResume();
            };
            var looper = System.Threading.SynchronizationContext.Current;
            if (looper != null)
                looper.Post(state => leaveAndReturn(), null);
            else
                leaveAndReturn();
        }

        // The host stand-in drives the lifecycle through these, as Android does.
        public void PerformCreate(Bundle savedInstanceState) { OnCreate(savedInstanceState); }
        public void PerformStart() { OnStart(); }
        public void PerformResume() { OnResume(); }
        public void PerformStop() { OnStop(); }
        public void PerformDestroy() { OnDestroy(); }
        public void DeliverActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }
    }

    public class Dialog
    {
        public Window Window { get; private set; }

        public Dialog()
        {
            Window = new Window();
        }

        public virtual void Show() { }
    }
}
