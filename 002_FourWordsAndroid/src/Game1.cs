using System;
using Android.App;
using Android.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GlobalEngine;
using Android.Content.PM;
using FourWordsAndroid.Utils;
using FourWordsLibrary.Screens;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.Base;

namespace FourWordsAndroid
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Game
    {
        private readonly GraphicsDeviceManager _graphics;

        private WordEngine _wordEngine;

        private event EventHandler BackPressed;

        public Game1()
        {
            _graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            _graphics.IsFullScreen = true;
            // A 480x800 portrait back buffer. With IsFullScreen set, MonoGame scales it to the
            // device screen.
            _graphics.PreferredBackBufferWidth = 480;
            _graphics.PreferredBackBufferHeight = 800;

            _graphics.SupportedOrientations = DisplayOrientation.Portrait;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Activity is the static set in Activity1.OnCreate before Run, so this cast relies on
            // that order.
            var activity = (Activity1)Game.Activity;

            _wordEngine = new WordEngine(_graphics.GraphicsDevice, Services, Content.RootDirectory, activity);

            // The screen manager follows the activity lifecycle. It activates again on every
            // resume and deactivates on stop.
            activity.Resume += delegate { _wordEngine.ScreenManager.Activate(true); };
            activity.Stop += delegate { _wordEngine.ScreenManager.Deactivate(); };

            BackPressed += delegate
                               {
                                                       // The back key goes only to the top screen, and only
                                                       // if that screen implements IHandleBackKeyPress;
                                                       // otherwise it is ignored.
                                                       if (_wordEngine.ScreenManager.TopScreen is IHandleBackKeyPress) ((IHandleBackKeyPress)_wordEngine.ScreenManager.TopScreen).HandleBackKeyPress();
                               };

            // The splash screen is the first screen pushed. This must come after the engine exists
            // and before base.Initialize starts the components.
            _wordEngine.ScreenManager.AddScreen(_wordEngine.ScreenManager.ScreenFactory.GetScreen("Splash"));

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
        }


        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // On Android the hardware back key shows up as the GamePad Back button. It is polled
            // every frame, so the event fires each frame while the key reads as pressed.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                if (BackPressed != null) BackPressed(this, EventArgs.Empty);
            }

            _wordEngine.Update(gameTime.ElapsedGameTime);
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            _wordEngine.Draw();

            base.Draw(gameTime);
        }

    }
}
