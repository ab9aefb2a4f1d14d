/*
 * Composes the main screen from a background with a title bar, a picture stack, a level number and
 * a control panel, all laid out against the host screen's bounding box. Layout runs once at
 * construction and again on every size change, and it raises LayoutReset at the end. SetupInfo
 * loads the current level's picture through a newly created asset manager, updates the level
 * number, and unloads the previous picture's content. It runs at construction and on each level
 * change. While the screen is animating in, it is deferred and replayed on the next state change.
 */
using System;
using System.IO;
using FourWordsLibrary.GameUtils;
using FourWordsLibrary.Model;
using FourWordsLibrary.Utils;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.ScreenUtils;
using GlobalEngine.TouchInput;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWordsLibrary.Views
{
	public class MainView : IScreenView
	{
		/// <summary>
		/// Raised at the end of every Layout pass so that derived views can position their own
		/// elements against the new layout.
		/// </summary>
		protected event EventHandler LayoutReset;

		private readonly LevelIndex _levelIndex;
		private readonly Func<AssetManager> _assetManagerFactory;

		/// <summary>
		/// Holds the current picture's content and is replaced on each SetupInfo call, so that the
		/// previous content can be unloaded.
		/// </summary>
		private AssetManager _picAssetManager;
		/// <summary>
		/// Set when SetupInfo is skipped during the in-animation, so the StateChanged handler knows
		/// to run it again afterwards.
		/// </summary>
		private bool _resetInfo;

		#region Properties

		public BoundingBox BoundingBox
		{
			get { return Screen.BoundingBox; }
		}

		public Screen Screen { get; private set; }

		public ControlPanel ControlPanel { get; private set; }

		public PicStack PicStack { get; private set; }

		public Background Background { get; private set; }

		#endregion

		#region Constructors and Finalizer

		public MainView(Screen hostScreen, WordEngineBase wordEngine, Func<AssetManager> assetManagerFactory)
		{
			_assetManagerFactory = assetManagerFactory;
			Screen = hostScreen;

			Background = new Background(wordEngine.AssetManager, Screen.SpriteBatchManager, wordEngine.InputManager);
			Background.BoundingBox.SetParent(this, ParentSyncType.Top, ParentSyncType.Size);
			Background.SetTitleBar(wordEngine.AssetManager.LoadKey<Texture2D>("MainTitle"));

			PicStack = new PicStack(wordEngine.AssetManager, Screen.SpriteBatch, wordEngine.InputManager);
			PicStack.BoundingBox.SetParent(this, ParentSyncType.Top);

			_levelIndex = new LevelIndex(wordEngine.AssetManager, Screen.SpriteBatch);
			ControlPanel = new ControlPanel(wordEngine.AssetManager, wordEngine.InputManager, Screen.SpriteBatch);
			ControlPanel.Tint = new Color(241, 242, 242);
			ControlPanel.BoundingBox.SetParent(this, ParentSyncType.Top);

			wordEngine.PackManager.LevelChanged += delegate { SetupInfo(wordEngine.PackManager); };

			Screen.StateChanged += delegate
			{
				if (Screen.State != ScreenState.AnimationIn && _resetInfo) SetupInfo(wordEngine.PackManager);
			};

			SetupInfo(wordEngine.PackManager);
			Layout();
			BoundingBox.SizeChanged += delegate { Layout(); };
		}

		#endregion

		#region Methods

		public virtual void Update(TimeSpan elapsedGameTime)
		{
			_levelIndex.Update(elapsedGameTime);
			PicStack.Update(elapsedGameTime);
			ControlPanel.Update(elapsedGameTime);
		}

		public virtual void Draw(Color tint)
		{
			Background.Draw(tint);
			ControlPanel.Draw(tint);
			_levelIndex.Draw(tint);
			PicStack.Draw(tint);
		}

		private void Layout()
		{
			// The control panel takes the title bar's size and is pinned to the screen's
			// bottom-right corner.
			ControlPanel.BoundingBox.Rectangle = Background.TitleBoundingBox.Rectangle;
			ControlPanel.BoundingBox.BottomRight = BoundingBox.BottomRight;

			// The picture is square, sized to the smaller of 75% of the screen width and 60% of
			// the gap between the title bar and the panel. For example, a width of 480 and a gap
			// of 500 give min(360, 300) = 300, and the picture is centered in that gap.
			PicStack.BoundingBox.Size =
				new Vector2(MathHelper.Min(BoundingBox.Width*0.75f,
				                           (ControlPanel.BoundingBox.Top - Background.TitleBoundingBox.Bottom)*0.6f));
			PicStack.BoundingBox.CenterX = BoundingBox.CenterX;
			PicStack.BoundingBox.CenterY = Background.TitleBoundingBox.Bottom +
			                               (ControlPanel.BoundingBox.Top - Background.TitleBoundingBox.Bottom)/2f;

			// The level number is a square 22.4% of the picture's width, centered between the
			// title bar and the top of the picture.
			_levelIndex.BoundingBox.Size = new Vector2(PicStack.BoundingBox.Width*0.224f);
			_levelIndex.BoundingBox.CenterX = BoundingBox.CenterX;
			_levelIndex.BoundingBox.CenterY = Background.TitleBoundingBox.Bottom +
			                                  (PicStack.BoundingBox.Top - Background.TitleBoundingBox.Bottom)/2f;

			if (LayoutReset != null) LayoutReset(this, EventArgs.Empty);
		}

		private void SetupInfo(PackManager packManager)
		{
			if (Screen.State == ScreenState.AnimationIn)
			{
				_resetInfo = true;
				return;
			}

			_resetInfo = false;

			// The old manager is kept until the new picture is assigned, so the content on display
			// is unloaded only after it has been replaced.
			AssetManager oldPicAsset = _picAssetManager;
			_picAssetManager = _assetManagerFactory.Invoke();

			Level currentLevel = packManager.GetCurrentLevel();
			// Level pictures are loaded from LevelPics by level id. When there is no current
			// level, the ContentUpdates picture is shown instead.
			PicStack.Picture = currentLevel != null
				                   ? new Texture(_picAssetManager.LoadPath<Texture2D>(Path.Combine("LevelPics", currentLevel.Id)), Screen.SpriteBatch)
				                   : new Texture(_picAssetManager.LoadKey<Texture2D>("ContentUpdates"), Screen.SpriteBatch);

			// The index is shown one-based but capped at TotalLevels, so with 10 levels an index
			// of 10 still shows 10 rather than 11.
			_levelIndex.Index = Math.Min(packManager.CurrentLevelIndex + 1, packManager.TotalLevels);

			if (oldPicAsset != null) oldPicAsset.ContentManager.Unload();
		}

		#endregion
	}
}
