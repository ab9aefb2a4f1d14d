/*
 * Renders one letter tile: the uppercase character drawn over one of three background textures,
 * with a drop shadow while the tile is unlocked. The label, backgrounds and shadow are parented to
 * the tile's bounding box, so they follow its position, and the backgrounds also follow its size.
 * Setup derives the tile's height from its width for the current mode and places the shadow. It
 * reruns whenever the mode or the size changes. Lock is one-way: it forces default mode and raises
 * Locked at most once.
 */
#region Using Statements

using System;
using GlobalEngine.Base;
using GlobalEngine.Visual;
using GlobalEngine.AssetUtils;
using GlobalEngine.TouchInput;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;

#endregion

namespace FourWordsLibrary.GameUtils
{
	public class Letter : IComponent, IScale
	{
		private readonly TextLabel _label;
		private readonly Texture _backgroundDefault;
		private readonly Texture _background2X;
		private readonly Texture _background25X;
		private readonly Texture _shadow;

		public BoundingBox BoundingBox { get; private set; }

		private WordMode _mode;
		public WordMode Mode
		{
			get { return _mode; }
			set
			{
				if (_mode == value)
					return;

				_mode = value;
				Setup();
			}
		}

		public char Char { get; private set; }

		public bool IsLocked { get; private set; }
		public event EventHandler Locked;

		public Color Tint
		{
			get { return _label.Tint; }
			set { _label.Tint = value; }
		}

		public Letter(char letter, AssetManager assetManager, SpriteBatch spriteBatch, float width)
		{
			BoundingBox = new BoundingBox(new RectangleF(0, 0, width, width));
			Char = letter;

			_label = new TextLabel(assetManager.LoadKey<SpriteFont>("BoldFont"), spriteBatch, new RectangleF(0, 0, width, width));
			// The invariant culture keeps the displayed letter's case the same regardless of the
			// device locale.
			_label.Text = new string(char.ToUpper(letter, System.Globalization.CultureInfo.InvariantCulture), 1);
			_label.Tint = Color.Black;
			// The label follows position only; its size is set by Setup.
			_label.BoundingBox.SetParent(this, ParentSyncType.Position);

			_backgroundDefault = new Texture(assetManager.LoadKey<Texture2D>("LetterBox"), spriteBatch);
			_backgroundDefault.BoundingBox.SetParent(this, ParentSyncType.Position, ParentSyncType.Size);

			_background2X = new Texture(assetManager.LoadKey<Texture2D>("LetterBox2"), spriteBatch);
			_background2X.BoundingBox.SetParent(this, ParentSyncType.Position, ParentSyncType.Size);

			_background25X = new Texture(assetManager.LoadKey<Texture2D>("LetterBox25"), spriteBatch);
			_background25X.BoundingBox.SetParent(this, ParentSyncType.Position, ParentSyncType.Size);

			_shadow = new Texture(assetManager.LoadKey<Texture2D>("LetterShadow"), spriteBatch);
			_shadow.BoundingBox.SetParent(this, ParentSyncType.Position);

			Setup();
			// A resize, such as a new width, re-derives the height and the shadow placement for
			// the current mode.
			BoundingBox.SizeChanged += (sender, args) => Setup();
		}

		public void Update(TimeSpan elapsedGameTime)
		{
			_shadow.Update(elapsedGameTime);
			_backgroundDefault.Update(elapsedGameTime);
			_background2X.Update(elapsedGameTime);
			_background25X.Update(elapsedGameTime);
			_label.Update(elapsedGameTime);
		}

		public void Draw(Color tint)
		{
			// The shadow is drawn at a quarter of the tint's strength, and only while the tile is
			// unlocked.
			if (!IsLocked)
				_shadow.Draw(tint * 0.25f);

			switch (Mode)
			{
				case WordMode.Default:
					_backgroundDefault.Draw(tint);
					break;

				case WordMode.Long:
					_background2X.Draw(tint);
					break;

				// ExtraLong, and any other mode value, uses the 2.5x background.
				default:
					_background25X.Draw(tint);
					break;
			}

			_label.Draw(tint);
		}

		public override string ToString()
		{
			return _label.Text;
		}

		public void Lock()
		{
			// This guard ensures the Locked event is raised at most once per letter.
			if (IsLocked)
				return;

			IsLocked = true;

			_backgroundDefault.IsVisible = false;
			_background2X.IsVisible = false;
			// The Mode setter reruns Setup only if the mode actually changes, so a tall tile
			// shrinks back to a square with its bottom-left corner kept in place.
			Mode = WordMode.Default;

			if (Locked != null)
				Locked(this, EventArgs.Empty);
		}

		/// <summary>
		/// Keeps the bottom-left corner fixed, so a taller mode grows the tile upward. For example,
		/// a width of 40 gives a height of 40 (Default), 80 (Long) or 100 (ExtraLong). The label
		/// stays a width-sized square, and in the tall modes its origin moves from the centre to
		/// the top-centre.
		/// </summary>
		private void Setup()
		{
			var bottomLeft = BoundingBox.BottomLeft;

			_label.BoundingBox.Size = new Vector2(BoundingBox.Width);

			switch (Mode)
			{
				case WordMode.Default:
					BoundingBox.Height = BoundingBox.Width;
					_label.BoundingBox.OriginNormalized = new Vector2(0.5f);
					break;

				case WordMode.Long:
					BoundingBox.Height = BoundingBox.Width * 2;
					_label.BoundingBox.OriginNormalized = new Vector2(0.5f, 0f);
					break;

				case WordMode.ExtraLong:
					BoundingBox.Height = BoundingBox.Width * 2.5f;
					_label.BoundingBox.OriginNormalized = new Vector2(0.5f, 0f);
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}

			BoundingBox.BottomLeft = bottomLeft;

			// The shadow is a width-sized square aligned to the tile's bottom-right corner, then
			// moved down by 7% of the width; a width of 40 gives a drop of 2.8.
			_shadow.BoundingBox.Size = new Vector2(BoundingBox.Width);
			_shadow.BoundingBox.BottomRight = BoundingBox.BottomRight;
			_shadow.BoundingBox.Bottom += BoundingBox.Width * 0.07f;
		}


		public Vector2 Scale
		{
			get { return _label.Scale; }
			set { _label.Scale = value; }
		}
	}
}
