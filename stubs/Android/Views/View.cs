// Stand-in for Android.Views: views, the window of a dialog, and its flags.
namespace Android.Views
{
    public class View
    {
    }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
            Flags = (Flags & ~mask) | (flags & mask);
        }
    }

    [System.Flags]
    public enum WindowManagerFlags
    {
        None = 0,
        Fullscreen = 0x400
    }
}
