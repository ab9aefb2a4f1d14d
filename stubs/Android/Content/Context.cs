// Stand-in for Android.Content.Context: the app's environment, a Java peer with no VM behind it.
namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
    }
}
