/*
 * Shows a full-screen tutorial image and closes the screen when its lower-right quarter is tapped.
 * An InputDetector over that area plays a click sound and exits the host screen. HandleInput must
 * be called for the detector to see taps; Update and Draw only drive the image.
 */
using System;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.ScreenUtils;
using GlobalEngine.TouchInput;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWordsLibrary.Views
{
	public class TutorialView : IScreenView, IInputHandler
	{
		private readonly Texture _tutorial;
		private InputDetector _inputDetector;

		#region Properties

		public Screen Screen { get; private set; }

		public BoundingBox BoundingBox { get; private set; }

		#endregion

		#region Constructors and Finalizer

		public TutorialView(Screen hostScreen, AssetManager assetManager, InputManager inputManager)
		{
			Screen = hostScreen;

			_tutorial = new Texture(assetManager.LoadKey<Texture2D>("Tutorial"), Screen.SpriteBatch,
			                        Screen.BoundingBox.Rectangle);

			// The close area is half the screen's width and height, anchored at the bottom-right
			// corner; on an 800 by 480 screen it is 400 by 240, starting at (400, 240).
			var closeArea = new BoundingBox
			              {Size =
				               new Vector2(Screen.BoundingBox.Width/2f,
				                           Screen.BoundingBox.Height/2f), BottomRight = Screen.BoundingBox.BottomRight};

			_inputDetector = new InputDetector(closeArea, inputManager);
			_inputDetector.Clicked += delegate
			{
				// The click sound is loaded on each tap, at the moment the screen exits.
				var btnSound = assetManager.LoadKey<SoundEffect>("Click");
				SoundManager.Instance.PlayEffect(btnSound);
				Screen.Exit(true, true);
			};
		}

		#endregion

		#region Methods

		public void Update(TimeSpan elapsedGameTime)
		{
			_tutorial.Update(elapsedGameTime);
		}

		public void Draw(Color tint)
		{
			_tutorial.Draw(tint);
		}

		public void HandleInput()
		{
			_inputDetector.HandleInput();
		}

		#endregion
	}
}
