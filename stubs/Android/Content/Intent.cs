// Stand-in for Android.Content.Intent: an action and its data, printed when started.
namespace Android.Content
{
    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        /// <summary>
        /// This joins the action and the data with one space. Android's Intent prints a form that
        /// begins with "Intent {" instead.
        /// </summary>
        public override string ToString()
        {
            return Action + " " + Data;
        }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple,
        SingleTop,
        SingleTask,
        SingleInstance
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    [System.Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80
    }
}
