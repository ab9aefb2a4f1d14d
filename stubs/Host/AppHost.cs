// Stand-in for Android's part in running the app: it creates the MainLauncher activity and
// delivers its lifecycle (OnCreate, which builds and runs the game; OnStart and OnResume once the
// game runs; OnStop and OnDestroy when the window closes), gives the game thread a
// SynchronizationContext, and hooks into every frame of the running game. The hook is the touch
// screen (the mouse becomes touches), the Back key (Escape) and a place for tests to act.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Device;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Host
{
    public class AppHost : GameComponent
    {
        private readonly Activity _activity;
        private readonly UiSynchronizationContext _context;
        private readonly Action<AppHost> _onFrame;
        private bool _started;
        private bool _mouseDown;
        private int _touchId;

        /// <summary>The running app's activity.</summary>
        public Activity Activity { get { return _activity; } }

        /// <summary>Frames run so far.</summary>
        public int Frame { get; private set; }

        private AppHost(Game game, Activity activity, UiSynchronizationContext context, Action<AppHost> onFrame)
            : base(game)
        {
            _activity = activity;
            _context = context;
            _onFrame = onFrame;
            BackKey.Attach();
            game.Window.KeyDown += (sender, args) => { if (args.Key == Keys.Escape) BackKey.Press(Frame); };
        }

        /// <summary>
        /// Starts the app as Android would and returns when its window has closed. onFrame, if
        /// given, runs once a frame on the game thread.
        /// </summary>
        public static void Run(Action<AppHost> onFrame)
        {
            var activityType = FindMainLauncher();
            var context = new UiSynchronizationContext();
            var previous = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                var activity = (Activity)Activator.CreateInstance(activityType);
                // OnCreate builds the game and hands its window to the content view; the hook
                // joins the game there, before OnCreate runs it.
                Game game = null;
                EventHandler hook = (sender, args) =>
                {
                    game = (Game)typeof(Game).GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                    game.Components.Add(new AppHost(game, activity, context, onFrame));
                };
                Activity.ContentViewSet += hook;
                try
                {
                    activity.PerformCreate(null);
                }
                finally
                {
                    Activity.ContentViewSet -= hook;
                }
                activity.PerformStop();
                activity.PerformDestroy();
                // The process ends with the app on a phone; here the game is let go on this
                // thread, not by the finalizer, so that another can run after it.
                if (game != null) game.Dispose();
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private static Type FindMainLauncher()
        {
            var app = Assembly.Load("FourWordsAndroid");
            return app.GetTypes().Single(type =>
            {
                var attribute = type.GetCustomAttribute<ActivityAttribute>();
                return attribute != null && attribute.MainLauncher;
            });
        }

        public override void Update(GameTime gameTime)
        {
            Frame++;
            BackKey.ReleaseAfter(Frame);
            _context.RunPosted();

            if (!_started)
            {
                _started = true;
                _activity.PerformStart();
                _activity.PerformResume();
            }

            FeedMouse();
            if (_onFrame != null) _onFrame(this);
        }

        /// <summary>
        /// The Back key: pressed for one frame, as Android reports it.
        /// </summary>
        public void PressBack()
        {
            BackKey.Press(Frame);
        }

        private void FeedMouse()
        {
            var mouse = Mouse.GetState(Game.Window);
            var position = new Vector2(mouse.X, mouse.Y);
            var down = mouse.LeftButton == ButtonState.Pressed;
            if (down && !_mouseDown)
                TouchScreen.Press(++_touchId, position);
            else if (down)
                TouchScreen.Move(_touchId, position);
            else if (_mouseDown)
                TouchScreen.Release(_touchId, position);
            _mouseDown = down;
        }
    }
}
