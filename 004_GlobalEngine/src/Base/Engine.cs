using System;
using GlobalEngine.Helpers;
using GlobalEngine.ScreenUtils;
using GlobalEngine.TouchInput;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace GlobalEngine.Base
{
    /// <summary>
    /// Owns the content, the touch input, the sprite batch and the screen stack. Each frame the
    /// input is read first, then the screens update and the top one handles input.
    /// </summary>
    public class Engine
    {
        public GraphicsDevice GraphicsDevice { get; private set; }
        public IServiceProvider ServiceProvider { get; private set; }
        public ContentManager Content { get; private set; }
        public InputManager InputManager { get; private set; }
        public ScreenManager ScreenManager { get; private set; }
        public SpriteBatch SpriteBatch { get; private set; }
        public ISpriteBatchManager SpriteBatchManager { get; private set; }

        /// <summary>
        /// The back buffer's size in pixels.
        /// </summary>
        public Vector2 ScreenSize { get; private set; }

        public Engine(GraphicsDevice graphicsDevice, IServiceProvider serviceProvider, string contentRootDirectory)
        {
            GraphicsDevice = graphicsDevice;
            ServiceProvider = serviceProvider;
            Content = new ContentManager(serviceProvider, contentRootDirectory);
            SpriteBatch = new SpriteBatch(graphicsDevice);
            SpriteBatchManager = new SpriteBatchManager(SpriteBatch);
            ScreenSize = new Vector2(graphicsDevice.PresentationParameters.BackBufferWidth,
                                     graphicsDevice.PresentationParameters.BackBufferHeight);
            VisualHelper.Instance.Initialize(SpriteBatch);

            // Drags reach the elements as FreeDrag gestures (InputDetector.Dragged).
            TouchPanel.EnabledGestures = GestureType.FreeDrag;
            InputManager = new InputManager();
            ScreenManager = new ScreenManager();
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            InputManager.Update(elapsedGameTime);
            ScreenManager.Update(elapsedGameTime);
        }

        public void Draw()
        {
            GraphicsDevice.Clear(Color.Black);
            ScreenManager.Draw();
        }
    }
}
