// Stand-in for Android starting the app: runs the MainLauncher activity until the window closes.
namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            AppHost.Run(null);
        }
    }
}
