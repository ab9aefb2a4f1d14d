/*
 * Base for texture components that draw the whole Texture, or its SrcRect region, stretched to
 * fill the bounding box. WireEvents hooks handlers to the box's origin, position and size changes
 * and to SrcRectSizeChanged, and these handlers recompute the cached draw position, origin and
 * scale. DrawTex combines those cached values with Scale and the mixed tint in one
 * SpriteBatch.Draw call. Derived classes implement Update and Draw and call DrawTex.
 */
using System;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace GlobalEngine.Visual
{
	public abstract class TextureBase : IVisualComponent, IAspectRatio
	{
		public BoundingBox BoundingBox { get; private set; }
		public SpriteEffects SpriteEffect { get; set; }
		public float LayerDepth { get; set; }
		public Vector2 Scale { get; set; }
		public Color Tint { get; set; }
		public TintMixMode TintMixMode { get; set; }
		public Texture2D Texture { get; protected set; }
		public Vector2 TextureSize { get { return new Vector2(Texture.Width, Texture.Height); } }
		/// <summary>
		/// Reports the source rectangle's size when one is set, and the full texture size
		/// otherwise.
		/// </summary>
		public Vector2 AspectRatio { get { return _srcRect.HasValue ? new Vector2(_srcRect.Value.Width, _srcRect.Value.Height) : TextureSize; } }

		protected SpriteBatch SpriteBatch { get; private set; }


		private Vector2 _spritePos;
		private Vector2 _spriteOrigin;
		private Vector2 _spriteScale;

		protected event EventHandler SrcRectSizeChanged;

		private Rectangle? _srcRect;

		public Rectangle? SrcRect
		{
			get { return _srcRect; }
			set
			{
				_srcRect = value;
				// Raised on every assignment, including ones that only move the rectangle, so
				// origin and scale are recomputed each time.
				if (SrcRectSizeChanged != null)
					SrcRectSizeChanged(this, null);
			}
		}

		protected TextureBase(Texture2D texture, SpriteBatch spriteBatch, RectangleF rectangle)
		{
			BoundingBox = new BoundingBox(rectangle);
			SpriteBatch = spriteBatch;
			Tint = Color.White;
			Scale = Vector2.One;
			TintMixMode = TintMixMode.Smart;
			LayerDepth = 1;
			SpriteEffect = SpriteEffects.None;

			// Texture must be set before the calculations below, which read its size; SrcRect is
			// still null here, so they use the full texture.
			Texture = texture;

			CalculateSpritePos(this, null);
			CalculateSpriteOrigin(this, null);
			CalculateSpriteScale(this, null);
			WireEvents();
		}

		public abstract void Update(TimeSpan elapsedGameTime);

		public abstract void Draw(Color tint);

		protected void DrawTex(Color tint)
		{
			tint = TintMixer.Mix(Tint, tint, TintMixMode);
			SpriteBatch.Draw(Texture, _spritePos, _srcRect, tint, BoundingBox.RotationRadians,
				_spriteOrigin, _spriteScale * Scale, SpriteEffect, LayerDepth);
		}

		private void WireEvents()
		{
			BoundingBox.OriginNormalizedChanged += CalculateSpritePos;
			BoundingBox.OriginNormalizedChanged += CalculateSpriteOrigin;
			BoundingBox.PositionChanged += CalculateSpritePos;
			BoundingBox.SizeChanged += CalculateSpritePos;
			SrcRectSizeChanged += CalculateSpriteOrigin;
			BoundingBox.SizeChanged += CalculateSpriteScale;
			SrcRectSizeChanged += CalculateSpriteScale;
		}

		private void CalculateSpritePos(object sender, EventArgs e)
		{
			_spritePos = BoundingBox.Origin;
		}

		private void CalculateSpriteOrigin(object sender, EventArgs e)
		{
			// In source pixels: a 100x50 region with a normalized origin of (0.5,0.5) gives
			// (50,25).
			_spriteOrigin = !_srcRect.HasValue ?
				new Vector2(Texture.Width * BoundingBox.OriginNormalized.X, Texture.Height * BoundingBox.OriginNormalized.Y) :
				new Vector2(_srcRect.Value.Width * BoundingBox.OriginNormalized.X, _srcRect.Value.Height * BoundingBox.OriginNormalized.Y);
		}

		private void CalculateSpriteScale(object sender, EventArgs e)
		{
			// Stretches the source to the box without keeping its aspect ratio: a 200x100 box over
			// a 100x50 region gives (2,2).
			_spriteScale = new Vector2(BoundingBox.Size.X / (!_srcRect.HasValue ? Texture.Width : _srcRect.Value.Width),
				BoundingBox.Size.Y / (!_srcRect.HasValue ? Texture.Height : _srcRect.Value.Height));
		}

		public abstract IVisualComponent GetDeepCopy();
	}
}
