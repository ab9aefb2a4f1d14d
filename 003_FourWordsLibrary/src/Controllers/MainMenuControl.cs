/*
 * Drives the main menu. The constructor subscribes once to events on the control panel, picture
 * stack, title, screens and settings, so all later behaviour runs from those handlers. HandleInput
 * forwards touch input each frame and skips the picture stack once the pack is finished. Picking
 * the stack opens a game screen, which is kept and reused until it is disposed. The reset button
 * asks for confirmation before it resets pack progress and tops up hints.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input.Touch;
using FourWordsLibrary.Model;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine;
using GlobalEngine.Base;
using GlobalEngine.MsgBoxUtils;
using GlobalEngine.Helpers;
using GlobalEngine.ScreenUtils;
using GlobalEngine.TouchInput;
using GlobalEngine.VarStorageUtils;

namespace FourWordsLibrary.Controllers
{
	public class MainMenuControl : IInputHandler
	{

		public event EventHandler ResetTriggered;
		public event EventHandler LaunchFBPageTriggered;

		readonly MainView _mainView;
		/// <summary>
		/// Game screen created on the first pack selection; PackSelected reuses it while it is not
		/// disposed.
		/// </summary>
		Screen _prevLoadedGameScreen;
		PackManager _packManager;
		readonly WordEngineBase _wordEngine;
		readonly SoundEffect _click;
		#region Constructors

		public MainMenuControl(MainView mainView, WordEngineBase wordEngine)
		{
			_wordEngine = wordEngine;
			_mainView = mainView;
			_mainView.PicStack.InputDetector.Clicked += PackSelected;

			_click = wordEngine.AssetManager.LoadKey<SoundEffect>("Click");
			_mainView.ControlPanel.SoundOn = wordEngine.SettingsStorage.SoundFx;
			_mainView.ControlPanel.SoundToggled += (sender, args) =>
				{
					// True when sound is currently muted, so the toggle flips the state: volume 1
					// gives false and mutes, volume 0 gives true and restores volume 1.
					bool soundState = SoundManager.Instance.Volume <= 0;
					_mainView.ControlPanel.SoundOn = soundState;
					wordEngine.SettingsStorage.SoundFx = soundState;
					SoundManager.Instance.Volume = soundState ? 1 : 0;
				};
			_mainView.ControlPanel.StoreVisible = wordEngine.GameStore.IsEnabled;

			_mainView.ControlPanel.StoreClicked += (sender, args) =>
				{
					PlayClickSound();
					_mainView.Screen.ScreenManager.AddScreen(
						_mainView.Screen.ScreenManager.ScreenFactory.GetScreen("HintStore"));
				};

			SetupFreebiesBtn();
			wordEngine.SettingsStorage.PropertyChanged += (sender, args) =>
				{
					if (string.Equals(args.PropertyName, "Review", StringComparison.Ordinal) ||
					    string.Equals(args.PropertyName, "FBLike", StringComparison.Ordinal))
						SetupFreebiesBtn();
				};
			// Unlike the store button, this button gets its click sound from a separate handler
			// added below.
			_mainView.ControlPanel.FreebiesClicked += (sender, args) => _mainView.Screen.ScreenManager.AddScreen(_mainView.Screen.ScreenManager.ScreenFactory.GetScreen("Freebies"));
				
			//sounds
			_mainView.ControlPanel.ResetClicked += ControlPanelResetClicked;
			// This handler is added after the toggle handler above, so the click plays only after
			// the volume has already been switched.
			_mainView.ControlPanel.SoundToggled += (sender, args) => PlayClickSound();
			_mainView.ControlPanel.ResetClicked += (sender, args) => PlayClickSound();
			_mainView.ControlPanel.FreebiesClicked += (sender, args) => PlayClickSound();
			_mainView.PicStack.InputDetector.Clicked += (sender, args) => PlayClickSound();

			_mainView.Background.TitleDetectsInput = true;
			_mainView.Background.TitleClicked += (sender, args) =>
				{
					// With no subscriber, a title tap does nothing, not even the click sound.
					if (LaunchFBPageTriggered != null)
					{
						PlayClickSound();
						LaunchFBPageTriggered(this, EventArgs.Empty);
					}
				};
			// Cached messages are flushed whenever this screen's state or the screen stack
			// changes, because ShowCachedMsgs holds them back while the screen is hidden.
			mainView.Screen.StateChanged += (sender, args) => ShowCachedMsgs();
			wordEngine.ScreenManager.StackChanged += (sender, args) => ShowCachedMsgs();
			_packManager = _wordEngine.PackManager;
			// Needs _packManager, which is assigned just above. It runs again on every level
			// change, so the reset button shows only for a finished pack.
			SetupResetBtn();
			_packManager.LevelChanged += (sender, args) => SetupResetBtn();
		}
		#endregion Constructors

		public void HandleInput()
		{
			// A finished pack ignores picture stack input, matching PackSelected, which also
			// returns early in that case.
			if (!_packManager.IsPackFinished)
			{
				_mainView.PicStack.HandleInput();
			}
			_mainView.ControlPanel.HandleInput();
			_mainView.Background.HandleInput();
		}

		void SetupResetBtn()
		{
			_mainView.ControlPanel.ResetVisible = _packManager.IsPackFinished;
		}

		void SetupFreebiesBtn()
		{
			// Shown while either the like reward or the review reward is still unclaimed; the
			// constructor re-runs this when either setting changes.
			_mainView.ControlPanel.FreebiesVisible = !_wordEngine.SettingsStorage.FBLike || !_wordEngine.SettingsStorage.Review;
		}

		void PlayClickSound()
		{
			SoundManager.Instance.PlayEffect(_click);
		}

		void ShowCachedMsgs()
		{
			if (_mainView.Screen.State != ScreenState.Hidden)
			{
				// Drains every queued message in one pass once the screen is no longer hidden.
				while (MsgCache.Instance.Count > 0)
				{
					MsgCache.Instance.ShowNextMsg();
				}
			}
		}

		void ControlPanelResetClicked(object sender, EventArgs e)
		{
			var messageScreen = MessageBox.Show("Reset Progress?\nCurrent hints will NOT be lost!", MessageBoxButtons.YesNo);
			messageScreen.Closing += (o, args) =>
				{
					if (args.DialogResult == DialogResult.Yes)
					{
						_packManager.Reset();
						// Tops hints up to the initial amount and never lowers a larger count:
						// with InitialHints 5, having 2 left adds 3, and having 7 left adds
						// nothing.
						if (_wordEngine.HintManager.HintsLeft < Consts.Get<int>("InitialHints"))
						{
							_wordEngine.HintManager.AddHints(Consts.Get<int>("InitialHints") - _wordEngine.HintManager.HintsLeft);
						}

						// Raised after the pack reset and the hint top-up, so listeners see the
						// new state.
						if (ResetTriggered != null)
							ResetTriggered(this, EventArgs.Empty);

					}
				};

		}

		void PackSelected(object sender, TouchEventArgs touchEventArgs)
		{
			if (_packManager.IsPackFinished)
				return;
			// Going back to the existing game screen keeps its state instead of building a new
			// one.
			if (_prevLoadedGameScreen != null && !_prevLoadedGameScreen.IsDisposed)
			{
				_mainView.Screen.ScreenManager.AddScreen(_prevLoadedGameScreen);
				return;
			}

			_prevLoadedGameScreen = _mainView.Screen.ScreenManager.ScreenFactory.GetScreen("Game", _packManager);
			_mainView.Screen.ScreenManager.AddScreen(_prevLoadedGameScreen);
			// The flag is cleared and the tutorial is added after the new game screen, so it
			// appears once and only with a freshly created game.
			if (_wordEngine.SettingsStorage.ShowTutorial)
			{
				_wordEngine.SettingsStorage.ShowTutorial = false;
				_mainView.Screen.ScreenManager.AddScreen(
					_mainView.Screen.ScreenManager.ScreenFactory.GetScreen("Tutorial"));
			}
		}
	}
}
