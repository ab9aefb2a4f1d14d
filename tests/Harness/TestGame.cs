using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace FourWords.Tests.Harness
{
    /// <summary>
    /// A real MonoGame game with a 480x800 back buffer, stepped one frame at a time, for the
    /// engine tests that need a GraphicsDevice and MonoGame's TouchPanel. MonoGame keeps one game
    /// per process, so every test that uses it is in the "Game" collection, which runs alone.
    /// </summary>
    public sealed class TestGame : Game
    {
        private static TestGame _instance;

        public static TestGame Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameThread.Claim();
                    _instance = new TestGame();
                    _instance.RunOneFrame();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Closes the game, so that another (the app) can run; the next use opens a new one.
        /// </summary>
        public static void Shutdown()
        {
            if (_instance == null) return;
            _instance.Dispose();
            _instance = null;
            GameThread.AfterGame();
        }

        public Action<TimeSpan> OnUpdate;
        public Action OnDraw;
        public SpriteBatch SpriteBatch { get; private set; }

        private TestGame()
        {
            new GraphicsDeviceManager(this) { PreferredBackBufferWidth = 480, PreferredBackBufferHeight = 800 };
            IsFixedTimeStep = false;
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            GlobalEngine.Helpers.VisualHelper.Instance.Initialize(SpriteBatch);
        }

        protected override void Update(GameTime gameTime)
        {
            if (OnUpdate != null) OnUpdate(TimeSpan.FromMilliseconds(16));
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            if (_canvas == null)
                _canvas = new RenderTarget2D(GraphicsDevice, 480, 800);
            // Drawn into a canvas that stays readable after the frame is presented.
            GraphicsDevice.SetRenderTarget(_canvas);
            GraphicsDevice.Clear(Color.Black);
            if (OnDraw != null) OnDraw();
            GraphicsDevice.SetRenderTarget(null);
            base.Draw(gameTime);
        }

        private RenderTarget2D _canvas;

        /// <summary>
        /// Runs frames, each calling update with 16 ms of game time and then draw.
        /// </summary>
        public void Step(int frames, Action<TimeSpan> update, Action draw = null)
        {
            OnUpdate = update;
            OnDraw = draw;
            try
            {
                for (var i = 0; i < frames; i++)
                    RunOneFrame();
            }
            finally
            {
                OnUpdate = null;
                OnDraw = null;
            }
        }

        /// <summary>
        /// The colour of one pixel of what the last frame drew.
        /// </summary>
        public Color Pixel(int x, int y)
        {
            var data = new Color[1];
            _canvas.GetData(0, new Rectangle(x, y, 1, 1), data, 0, 1);
            return data[0];
        }
    }

    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection
    {
    }
}
