/*
 * A touchable row for a hint store that shows a hint icon, a hint count, a price and an arrow,
 * built from the given HintUnitData. Each visual child is parented to the row's bounding box, and
 * Layout places all of them again whenever that box changes size. Update passes time on to the
 * labels, icon and arrow. HandleInput passes input to the InputDetector, whose pressed state
 * decides in Draw whether a light gray background goes behind the content.
 */
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using GlobalEngine.TouchInput;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using GlobalEngine.VarStorageUtils;
using GlobalEngine;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;
using MathHelper = Microsoft.Xna.Framework.MathHelper;

namespace FourWordsLibrary.HintStore
{
	public class HintUnitView : ITouchElement
	{
		TextLabel _priceLabel;
		TextLabel _hintCountLabel;
		Texture _arrow;
		Texture _pressedBackground;
		Texture _hintIcon;

		AssetManager _assetManager;
		SpriteBatch _spriteBatch;

		/// <summary>
		/// Content area as a fraction of the row: 90% of its width and 43% of its height, centered.
		/// For example, a 200x100 row gets a 180x43 content box.
		/// </summary>
		Vector2 _contentSizeRatio = new Vector2(0.9f, 0.43f);
		/// <summary>
		/// Multiplier on the hint icon's side in Layout, set by SetHintIconSizeRatio. At the
		/// default of 1, the side is capped only by 90% of the row height and a quarter of the
		/// content width.
		/// </summary>
		float _hintRatioNormalized = 1;

		public BoundingBox BoundingBox { get; private set; }
		public HintUnitData HintUnitData { get; private set; }
		public InputDetector InputDetector { get; private set; }

		public HintUnitView (HintUnitData hintUnitData, InputManager inputManager, AssetManager assetManager, SpriteBatch spriteBatch)
		{
			BoundingBox = new BoundingBox();
			HintUnitData = hintUnitData;
			_spriteBatch = spriteBatch;
			_assetManager = assetManager;

			_hintIcon = new Texture(assetManager.LoadKey<Texture2D>("HintIcon"), spriteBatch);
			_hintIcon.BoundingBox.SetParent(this, default(ParentSyncType));

			_arrow = new Texture(assetManager.LoadKey<Texture2D>("Arrow"), spriteBatch);
			_arrow.BoundingBox.SetParent(this, default(ParentSyncType));

			_priceLabel = new TextLabel(_assetManager.LoadKey<SpriteFont>("RegularFont"),
			                            _spriteBatch);
			_priceLabel.BoundingBox.OriginNormalized = new Vector2(.5f);
			// Non-breaking spaces in the cost text are shown as ordinary spaces.
			_priceLabel.Text = HintUnitData.Cost.Replace('\u00A0', ' ');
			_priceLabel.Tint = new Color(147, 149, 152);
			_priceLabel.BoundingBox.SetParent(this, default(ParentSyncType));

			_hintCountLabel = new TextLabel(_assetManager.LoadKey<SpriteFont>("BoldFont"),
			                                _spriteBatch);
			_hintCountLabel.BoundingBox.OriginNormalized = new Vector2(.5f);
			_hintCountLabel.Tint = Consts.Get<Color>("LightBlack");
			_hintCountLabel.SetShadow(Color.White, new Vector2(0.0f, Consts.Get<float>("DropShadow")), false);
			_hintCountLabel.BoundingBox.SetParent(this, default(ParentSyncType));
			_hintCountLabel.Text = hintUnitData.HintCount.ToString();

			_pressedBackground = VisualHelper.Instance.GetTexture(Color.LightGray);
			_pressedBackground.BoundingBox.SetParent(this, default(ParentSyncType), ParentSyncType.Transform);

			// Children get their size and position only from this handler, so nothing is placed
			// until the row is first given a size.
			BoundingBox.SizeChanged += (object sender, EventArgs args) => Layout();

			InputDetector = new InputDetector(this, inputManager);
		}

		public void Update(TimeSpan elapsedGameTime)
		{
			_hintCountLabel.Update(elapsedGameTime);
			_priceLabel.Update(elapsedGameTime);
			_arrow.Update(elapsedGameTime);
			_hintIcon.Update(elapsedGameTime);
		}

		public void Draw(Color tint)
		{
			// The background is drawn first so that the icon, labels and arrow appear on top of
			// it.
			if (InputDetector.IsPressed)
				_pressedBackground.Draw(tint);

			_hintIcon.Draw(tint);
			_hintCountLabel.Draw(tint);
			_priceLabel.Draw(tint);
			_arrow.Draw(tint);
		}

		public void HandleInput()
		{
			InputDetector.HandleInput();
		}

		void Layout()
		{
			// Works on a copy so the row's own bounding box is left unchanged.
			var contentBb = new BoundingBox(BoundingBox.Rectangle);
			contentBb.Size *= _contentSizeRatio;
			contentBb.Center = BoundingBox.Center;

			// Arrow
			_arrow.BoundingBox.Size = LayoutHelper.FitIntoRespectRatio(_arrow.TextureSize,
			                                                           new Vector2(
			                                                               contentBb.Width * .15f,
			                                                               contentBb.Height * .7f));
			_arrow.BoundingBox.CenterY = contentBb.CenterY;
			_arrow.BoundingBox.Right = contentBb.Right;

			// After this, the price and hint count are each given a quarter of the width that
			// remains once the arrow's width is taken off.
			contentBb.Width -= _arrow.BoundingBox.Width;

			_priceLabel.BoundingBox.Size = new Vector2(contentBb.Width / 4, contentBb.Height);
			_priceLabel.FitToContents();
			_priceLabel.BoundingBox.CenterY = contentBb.CenterY;
			// The price sits three margins to the left of the arrow.
			_priceLabel.BoundingBox.Right = _arrow.BoundingBox.Left - Consts.Get<float>("Margin") * 3;


			// Hint icon
			_hintIcon.BoundingBox.Size =
				new Vector2(Math.Min(BoundingBox.Height * 0.9f * _hintRatioNormalized,
				         contentBb.Width * .25f));
			// The icon is centered on the full row rather than on the content box, and its side
			// scales with the full row height.
			_hintIcon.BoundingBox.CenterY = BoundingBox.CenterY;
			_hintIcon.BoundingBox.Left = contentBb.Left;

			_hintCountLabel.BoundingBox.Size = new Vector2(contentBb.Width / 4,
			                                               BoundingBox.Height * .55f);
			_hintCountLabel.FitToContents();
			_hintCountLabel.BoundingBox.CenterY = contentBb.CenterY;
			_hintCountLabel.BoundingBox.Left = _hintIcon.BoundingBox.Right + Consts.Get<float>("Margin") * 3;
		}

		/// <summary>
		/// Sets the hint icon size ratio.
		/// </summary>
		/// <param name="ratioNormalized">Ratio normalized.</param>
		public void SetHintIconSizeRatio(float ratioNormalized)
		{
			// The value is stored as passed, before clamping, and Layout uses it the next time the
			// row is resized.
			_hintRatioNormalized = ratioNormalized;

			// Clamp ratio
			ratioNormalized = MathHelper.Clamp(ratioNormalized, 0f, 1f);

			// Adjust size
			var center = _hintIcon.BoundingBox.Center;
			// The icon is scaled right away about its current center. For example, a ratio of 0.5
			// turns a 40x40 icon into 20x20 at the same center.
			_hintIcon.BoundingBox.Size *= ratioNormalized;
			_hintIcon.BoundingBox.Center = center;
		}
	}
}
