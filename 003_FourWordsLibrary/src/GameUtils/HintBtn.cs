/*
 * Builds a hint button from a background texture, whose bounding box is the button's own, and a
 * two-cell grid that holds a hint symbol and a count label. Setup sizes the grid from a configured
 * content ratio, anchors it bottom-right and enlarges the touch area. Setup runs at construction
 * and again on every size change. Draw reads the pressed state that HandleInput updates.
 */
using System;
using GlobalEngine;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.TouchInput;
using GlobalEngine.UI;
using GlobalEngine.VarStorageUtils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GlobalEngine.Visual;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;
using IUpdateable = GlobalEngine.Base.IUpdateable;
using IDrawable = GlobalEngine.Base.IDrawable;
namespace FourWordsLibrary.GameUtils
{
	/// <summary>
	/// A button for requesting hints, displaying hints left and store
	/// </summary>
	public class HintBtn : 
		ITouchElement,
		IComponentInputHandler,
		IComponent,
		IBounded,
		IUpdateable,
		IDrawable,
		IInputHandler
	{
		public BoundingBox BoundingBox
		{
			get { return _background.BoundingBox; }
		}
		public InputDetector InputDetector { get; private set; }
		public BoundingBox InputArea { get; private set; }
		public string HintsLeft
		{
			set
			{
				_hintsLeftLabel.Text = value;
			}
		}

		public Vector2 Ratio
		{
			get
			{
				return _background.TextureSize;
			}
		}
		public HintBtn(AssetManager assetManager, SpriteBatch spriteBatch, InputManager inputManager) : this(assetManager, spriteBatch, inputManager, RectangleF.Empty)
		{
		}

		public HintBtn(AssetManager assetManager, SpriteBatch spriteBatch, InputManager inputManager, RectangleF drawArea)
		{
			_background = new Texture(assetManager.LoadKey<Texture2D>("HintBtn"), spriteBatch);
			InputArea = new BoundingBox();
			InputArea.SetParent(this, new ParentSyncType[1]);
			_grid = new Grid(2, 1, drawArea);
			_grid.BoundingBox.SetParent(this, new ParentSyncType[1]);

			var texture = new Texture(assetManager.LoadKey<Texture2D>("HintSymbol"), spriteBatch);
			var hintSymbolRatioBox = new RatioBox(texture);

			// The margin uses the button height at construction time; Setup does not recompute it
			// when the button is resized.
			_grid.AddElement(hintSymbolRatioBox, Int2.Zero, HorizentalAlign.Center, VerticalAlign.Center, new Vector4(0, BoundingBox.Height * 0.1f, 0, 0));
			_hintsLeftLabel = new TextLabel(assetManager.LoadKey<SpriteFont>("BoldFont"), spriteBatch);
			_hintsLeftLabel.BoundingBox.OriginNormalized = new Vector2(0.5f);
			_grid.AddElement(_hintsLeftLabel, new Int2(1, 0), HorizentalAlign.Center, VerticalAlign.Center);
			Setup();
			BoundingBox.SizeChanged += (sender, args) => Setup();
			// Created after Setup has sized InputArea, so the detector is given the enlarged touch
			// box.
			InputDetector = new InputDetector(InputArea, inputManager);
		}

		public void Update(TimeSpan elapsedGameTime)
		{
			_background.Update(elapsedGameTime);
			_grid.Update(elapsedGameTime);
		}

		public void Draw(Color tint)
		{
			// While the button is pressed, gray is mixed into the tint as visual feedback.
			_background.Draw(InputDetector.IsPressed ? TintMixer.Mix(Color.Gray, tint) : tint);
			_grid.Draw(tint);
		}

		public void HandleInput()
		{
			//just to update Pressed state
			InputDetector.HandleInput();
		}

		private void Setup()
		{
			var contentToBGRatio = Consts.Get<Vector2>("HintBtnContentSizeRatio");
			// Example: a ratio of (0.5, 0.8) on a 100x50 button gives a 50x40 grid.
			_grid.BoundingBox.Size = new Vector2(contentToBGRatio.X * BoundingBox.Width, contentToBGRatio.Y * BoundingBox.Height);
			_grid.BoundingBox.BottomRight = BoundingBox.BottomRight;
			// The touch area is twice the button size and shares its bottom-right corner, so it
			// extends up and to the left: a 100x50 button gets a 200x100 touch area.
			InputArea.Size = BoundingBox.Size * 2;
			InputArea.BottomRight = BoundingBox.BottomRight;
		}

		private readonly Grid _grid;
		private readonly TextLabel _hintsLeftLabel;
		private readonly Texture _background;
	}
}
