/*
 * Extends the level success view with an ad. The constructor subscribes to the ad control's
 * ActiveAdChanged event before enabling the control. Whenever an ad becomes active, it is placed
 * at the bottom center of the info view's middle area, and the result view is shortened by the
 * ad's height. Input is forwarded to the ad control, and Dispose disables it.
 */
using FourWordsLibrary.Utils;
using GlobalEngine.AdUtils;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.ScreenUtils;
using GlobalEngine.TouchInput;
using Microsoft.Xna.Framework;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace FourWordsLibrary.Views
{
	public class LevelSuccessAdView : LevelSuccessView, IInputHandler
	{
		private readonly AdControl _adControl;

		#region Constructors and Finalizer

		public LevelSuccessAdView(Screen hostScreen, LevelSuccessArgs levelSuccessArgs, AssetManager assetManager,
		                          InputManager inputManager, AdControl adControl) : base(
			                                                                                 hostScreen, levelSuccessArgs,
			                                                                                 assetManager,
			                                                                                 inputManager)
		{
			_adControl = adControl;

			_adControl.ActiveAdChanged += delegate
			{
				if (!_adControl.IsActive) return;
				var adBB = new BoundingBox {Size = (Vector2)adControl.Size, CenterX = InfoView.BoundingBox.CenterX, Bottom = InfoView.MidArea.Bottom};
				adControl.SetAdTopLeftPos(new Int2((int)adBB.Left, (int)adBB.Top));
				// For example, a middle area 300 high with an ad 50 high leaves the result view
				// 250 high, with the ad filling the strip below it.
				LevelResultView.BoundingBox.Height = InfoView.MidArea.Height - adBB.Height;
			};
			_adControl.Enable();
		}

		#endregion

		#region Methods

		public void HandleInput()
		{
			_adControl.HandleInput();
		}

		public void Dispose()
		{
			_adControl.Disable();
		}

		#endregion
	}
}
