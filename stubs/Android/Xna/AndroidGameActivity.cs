// Stand-in for MonoGame's Android-only members: the activity a game runs in, and the static
// Game.Activity through which the game reaches it (a C# 14 static extension property).
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : Android.App.Activity
    {
    }
}

public static class AndroidGameExtensions
{
    private static AndroidGameActivity _activity;

    extension(Game)
    {
        public static AndroidGameActivity Activity
        {
            get { return _activity; }
            set { _activity = value; }
        }
    }
}
