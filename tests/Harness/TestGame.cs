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
                    _instance = new TestGame();
                    _instance.RunOneFrame();
                }
                return _instance;
            }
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
            GraphicsDevice.Clear(Color.Black);
            if (OnDraw != null) OnDraw();
            base.Draw(gameTime);
        }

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
        /// The colour of one back-buffer pixel after the last frame's draw.
        /// </summary>
        public Color Pixel(int x, int y)
        {
            var data = new Color[GraphicsDevice.PresentationParameters.BackBufferWidth * GraphicsDevice.PresentationParameters.BackBufferHeight];
            GraphicsDevice.GetBackBufferData(data);
            return data[y * GraphicsDevice.PresentationParameters.BackBufferWidth + x];
        }
    }

    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection
    {
    }
}
