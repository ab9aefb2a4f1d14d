/*
 * Builds the level-complete screen. An InfoView covers the host screen, and its header gets a
 * random congratulation while its sub-header and button get fixed or level-based text. A
 * LevelResultView is then placed in the info view's middle area. Update and Draw forward to the
 * info view first and the result view second, so the results draw on top. Both parts are protected
 * so that derived views can resize them.
 */
using System;
using System.Globalization;
using FourWordsLibrary.Utils;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.ScreenUtils;
using GlobalEngine.TouchInput;
using GlobalEngine.VarStorageUtils;
using Microsoft.Xna.Framework;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace FourWordsLibrary.Views
{
	public class LevelSuccessView : IScreenView
	{
		protected readonly InfoView InfoView;

		protected readonly LevelResultView LevelResultView;

		#region Properties

		public BoundingBox BoundingBox
		{
			get { return Screen.BoundingBox; }
		}

		public Screen Screen { get; private set; }

		public ITouchElement NextLvlBtn
		{
			get { return InfoView.Btn; }
		}

		#endregion



		#region Constructors and Finalizer

		public LevelSuccessView(Screen hostScreen, LevelSuccessArgs levelSuccessArgs, AssetManager assetManager,
		                        InputManager inputManager)
		{
			Screen = hostScreen;
			InfoView = new InfoView(BoundingBox.Rectangle, inputManager, assetManager, Screen.SpriteBatch);

			switch (RandomNumGen.Instance.Next(0, 3).ToString(CultureInfo.InvariantCulture))
			{
				case "0":
					InfoView.Header.Text = "EXCELLENT!";
					break;
				case "1":
					InfoView.Header.Text = "WELL DONE!";
					break;
				case "2":
					InfoView.Header.Text = "GREAT JOB!";
					break;
				default:
					InfoView.Header.Text = "VERY SMART!";
					break;
			}

			InfoView.SubHeader.Text = "You guessed all the words.";

			// On game over the button shows an ellipsis instead of a level number, and LevelIndex
			// 2 is shown as "Level 3".
			if (levelSuccessArgs.IsGameOver) InfoView.BtnText.Text = "...";
			else InfoView.BtnText.Text = "Level " + (levelSuccessArgs.LevelIndex + 1);

			InfoView.BtnText.Tint = Consts.Get<Color>("LightBlack");
			InfoView.Initialize(null);

			// Reads InfoView.MidArea only after InfoView.Initialize has run.
			LevelResultView = new LevelResultView(InfoView.MidArea, levelSuccessArgs, assetManager, Screen.SpriteBatch);
		}

		#endregion

		#region Methods

		public virtual void Update(TimeSpan elapsedGameTime)
		{
			InfoView.Update(elapsedGameTime);
			LevelResultView.Update(elapsedGameTime);
		}

		public virtual void Draw(Color tint)
		{
			InfoView.Draw(tint);
			LevelResultView.Draw(tint);
		}

		#endregion
	}
}
