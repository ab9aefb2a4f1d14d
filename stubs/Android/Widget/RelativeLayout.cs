// Stand-in for Android.Widget.RelativeLayout: here it holds the game window it is given.
using Android.Content;
using Android.Views;
using Microsoft.Xna.Framework;

namespace Android.Widget
{
    public class RelativeLayout : View
    {
        public GameWindow GameWindow { get; private set; }

        public RelativeLayout(Context context)
        {
        }

        public void AddView(GameWindow child)
        {
            GameWindow = child;
        }
    }
}
