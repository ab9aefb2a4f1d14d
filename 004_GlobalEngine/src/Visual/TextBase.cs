/*
 * Base for text components that draw FormattedText through SpriteBatch.DrawString at the bounding
 * box origin, rotated with the box, with an optional shadow. WireEvents hooks handlers to the
 * box's origin, position and size changes and to TextChanged, and these handlers recompute the
 * cached SpritePos and SpriteOrigin. Derived classes supply FormattedText, DrawEnabled and
 * SpriteScale. DrawEnabled starts false, so nothing is drawn until a subclass sets it, and
 * SpriteScale starts as the zero vector. Property setters call OnPropertyChanged, some only when
 * the value actually changes.
 */
using System;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace GlobalEngine.Visual
{
	public abstract class TextBase : Notifier, IVisualComponent
	{
		public BoundingBox BoundingBox { get; private set; }
		/// <summary>
		/// SpriteEffect, Tint and TintMixMode notify only on a real change, while LayerDepth, Scale
		/// and SpriteScale notify on every assignment.
		/// </summary>
		public SpriteEffects SpriteEffect { get { return _spriteEffect; } set { if (_spriteEffect != value) { _spriteEffect = value; OnPropertyChanged("SpriteEffect"); } } }
		public float LayerDepth { get { return _layerDepth; } set { _layerDepth = value; OnPropertyChanged("LayerDepth"); } }
		public Vector2 Scale { get { return _scale; } set { _scale = value; OnPropertyChanged("Scale"); } }
		public Color Tint { get { return _tint; } set { if (_tint != value) { _tint = value; OnPropertyChanged("Tint"); } } }
		public TintMixMode TintMixMode { get { return _tintMixMode; } set { if (_tintMixMode != value) { _tintMixMode = value; OnPropertyChanged("TintMixMode"); } } }
		public SpriteFont SpriteFont { get; private set; }
		public bool ShadowEnabled { get; set; }
		public Color ShadowColor { get; set; }
		public Vector2 ShadowOffset { get; private set; }
		public bool ShadowEnvelope { get; private set; }
		public Vector2 SpriteScale
		{
			get { return _spriteScale; }
			set
			{
				_spriteScale = value;
				OnPropertyChanged("SpriteScale");
			}
		}

		protected Vector2 SpritePos;
		protected Vector2 SpriteOrigin;
		protected SpriteBatch SpriteBatch { get; private set; }


		public event EventHandler TextChanged;

		protected bool DrawEnabled;

		/// <summary>
		/// TextChanged fires only when the string differs, and CalculateSpriteOrigin, hooked in the
		/// constructor, runs before any handler added later.
		/// </summary>
		protected string FormattedText { get { return _formattedText; } set { if (_formattedText != value) { _formattedText = value; if (TextChanged != null) TextChanged(this, null); } } }
		private string _formattedText = String.Empty;
		private Color _shadowTint;
		private SpriteEffects _spriteEffect;
		private float _layerDepth;
		private Color _tint;
		private TintMixMode _tintMixMode;
		private Vector2 _spriteScale;
		private Vector2 _scale;

		protected TextBase(SpriteFont spriteFont, SpriteBatch spriteBatch, RectangleF drawArea)
		{
			BoundingBox = new BoundingBox(drawArea);
			SpriteBatch = spriteBatch;
			Tint = Color.White;
			Scale = Vector2.One;
			TintMixMode = TintMixMode.Smart;
			LayerDepth = 1;
			SpriteEffect = SpriteEffects.None;

			ShadowColor = Color.White;

			SpriteFont = spriteFont;

			// Runs while FormattedText is still empty, so SpriteOrigin starts at zero until the
			// first text change.
			CalculateSpritePos(this, null);
			CalculateSpriteOrigin(this, null);
			WireEvents();
		}

		public void Update(TimeSpan elapsedGameTime) { }

		public virtual void Draw(Color tint)
		{
			if (!DrawEnabled) return;

			if (ShadowEnabled)
			{
				// The shadow color is mixed with the caller's tint but takes its alpha from this
				// component's own Tint, not from the mixed result.
				_shadowTint = TintMixer.Mix(ShadowColor, tint, TintMixMode);
				_shadowTint.A = Tint.A;
			}
			tint = TintMixer.Mix(Tint, tint, TintMixMode);

			// When ShadowOffset != 0 and ShadowEnvelope == false, print shadow.
			// When ShadowEnvelope == true, print full shadow envelope.
			if (ShadowEnabled && ShadowOffset != Vector2.Zero)
			{
				// The envelope draws eight copies around the text, at the four axis offsets and
				// the four diagonals: offset (2,2) gives (0,±2), (±2,0), (2,2), (-2,-2), (-2,2)
				// and (2,-2).
				if (ShadowEnvelope)
				{
					var shadowOffsetHorz = new Vector2(ShadowOffset.X, 0f);
					var shadowOffsetVert = new Vector2(0f, ShadowOffset.Y);
					SpriteBatch.DrawString(SpriteFont, FormattedText, SpritePos - shadowOffsetVert, _shadowTint,
						BoundingBox.RotationRadians, SpriteOrigin, SpriteScale * Scale, SpriteEffect, LayerDepth);
					SpriteBatch.DrawString(SpriteFont, FormattedText, SpritePos + shadowOffsetVert, _shadowTint,
						BoundingBox.RotationRadians, SpriteOrigin, SpriteScale * Scale, SpriteEffect, LayerDepth);
					SpriteBatch.DrawString(SpriteFont, FormattedText, SpritePos - shadowOffsetHorz, _shadowTint,
						BoundingBox.RotationRadians, SpriteOrigin, SpriteScale * Scale, SpriteEffect, LayerDepth);
					SpriteBatch.DrawString(SpriteFont, FormattedText, SpritePos + shadowOffsetHorz, _shadowTint,
						BoundingBox.RotationRadians, SpriteOrigin, SpriteScale * Scale, SpriteEffect, LayerDepth);
					SpriteBatch.DrawString(SpriteFont, FormattedText, SpritePos - ShadowOffset, _shadowTint,
						BoundingBox.RotationRadians, SpriteOrigin, SpriteScale * Scale, SpriteEffect, LayerDepth);
					SpriteBatch.DrawString(SpriteFont, FormattedText, SpritePos + ShadowOffset, _shadowTint,
						BoundingBox.RotationRadians, SpriteOrigin, SpriteScale * Scale, SpriteEffect, LayerDepth);
					SpriteBatch.DrawString(SpriteFont, FormattedText, SpritePos - shadowOffsetHorz + shadowOffsetVert, _shadowTint,
						BoundingBox.RotationRadians, SpriteOrigin, SpriteScale * Scale, SpriteEffect, LayerDepth);
					SpriteBatch.DrawString(SpriteFont, FormattedText, SpritePos + shadowOffsetHorz - shadowOffsetVert, _shadowTint,
						BoundingBox.RotationRadians, SpriteOrigin, SpriteScale * Scale, SpriteEffect, LayerDepth);
				}
				else
					SpriteBatch.DrawString(SpriteFont, FormattedText, SpritePos + ShadowOffset, _shadowTint,
						BoundingBox.RotationRadians, SpriteOrigin, SpriteScale * Scale, SpriteEffect, LayerDepth);
			}

			// The main string is issued after the shadow copies at the same LayerDepth, so under a
			// sort mode that keeps call order it covers them.
			SpriteBatch.DrawString(SpriteFont, FormattedText, SpritePos, tint,
				BoundingBox.RotationRadians, SpriteOrigin, SpriteScale * Scale, SpriteEffect, LayerDepth);
		}

		public void SetShadow(Color shadowColor, Vector2 shadowOffset, bool shadowEnvelope)
		{
			ShadowOffset = shadowOffset;
			ShadowEnvelope = shadowEnvelope;
			ShadowColor = shadowColor;
			// A zero offset still enables the shadow, but Draw then renders none.
			if (!ShadowEnabled) ShadowEnabled = true;
			OnPropertyChanged("Shadow");
		}

		public RectangleF GetTightRect()
		{
			if (String.IsNullOrEmpty(FormattedText))
				return RectangleF.Empty;
			// Uses SpriteScale only and ignores Scale and rotation. Text measuring 100x20 with
			// SpriteScale 1, a normalized origin of (0.5,0.5) and SpritePos (200,100) gives the
			// rectangle (150,90,100,20).
			Vector2 textSize = SpriteFont.MeasureString(FormattedText) * SpriteScale;
			var tightRect = new RectangleF(0f, 0f, textSize.X, textSize.Y);
			tightRect.X = SpritePos.X - (tightRect.Width * BoundingBox.OriginNormalized.X);
			tightRect.Y = SpritePos.Y - (tightRect.Height * BoundingBox.OriginNormalized.Y);
			return tightRect;
		}

		public void FitToContents()
		{
			BoundingBox.Rectangle = GetTightRect();
		}

		private void WireEvents()
		{
			BoundingBox.OriginNormalizedChanged += CalculateSpritePos;
			BoundingBox.OriginNormalizedChanged += CalculateSpriteOrigin;
			BoundingBox.PositionChanged += CalculateSpritePos;
			// Size changes only refresh SpritePos; SpriteOrigin depends on the measured text and
			// the normalized origin, not on the box size.
			BoundingBox.SizeChanged += CalculateSpritePos;
			TextChanged += CalculateSpriteOrigin;
		}

		private void CalculateSpritePos(object sender, EventArgs e)
		{
			SpritePos = BoundingBox.Origin;
		}

		private void CalculateSpriteOrigin(object sender, EventArgs e)
		{
			if (String.IsNullOrEmpty(FormattedText))
			{
				SpriteOrigin = Vector2.Zero;
				return;
			}
			Vector2 textSize = SpriteFont.MeasureString(FormattedText);
			// The origin is in unscaled text pixels because DrawString applies it before scaling:
			// 100x20 text with a normalized origin of (0.5,1) gives (50,20).
			SpriteOrigin = new Vector2(textSize.X * BoundingBox.OriginNormalized.X, textSize.Y * BoundingBox.OriginNormalized.Y);
		}

		public abstract IVisualComponent GetDeepCopy();

	}
}
