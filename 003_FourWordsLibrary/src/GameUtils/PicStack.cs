/*
 * Draws a stack background with an optional picture centred on it at 84% of the stack's size, and
 * acts as a touch element when given an input manager. Layout runs when the stack is resized, when
 * the picture is resized, and when a picture is assigned. A flag stops the picture's SizeChanged
 * event, which Layout's own resize raises, from recursing into Layout. While pressed, the stack
 * and picture are drawn mixed with grey.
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
	public class PicStack : ITouchElement
	{
		public BoundingBox BoundingBox { get { return _stack.BoundingBox; } }

		public InputDetector InputDetector { get; private set; }

		private readonly Texture _stack;
		private Texture _picture;

		public Texture Picture
		{
			get { return _picture; }
			set
			{
				// The old picture's handler is detached so that resizing a replaced picture no
				// longer triggers a layout.
				if (_picture	!= null)
					_picture.BoundingBox.SizeChanged -= PicSizeChanged;

				_picture = value;
				_picture.BoundingBox.SetParent(this, ParentSyncType.Position);
				Picture.BoundingBox.SizeChanged += PicSizeChanged;
				Layout();
			}
		}

		/// <summary>
		/// Without an input manager, InputDetector stays null, so HandleInput does nothing and the
		/// pressed tint never applies.
		/// </summary>
		public PicStack(AssetManager assetManager, SpriteBatch spriteBatch) : this(assetManager, spriteBatch, null)
		{
		}

		public PicStack(AssetManager assetManager, SpriteBatch spriteBatch, InputManager inputManager)
		{
			_stack = new Texture(assetManager.LoadKey<Texture2D>("PicStack"), spriteBatch);
			BoundingBox.SizeChanged += (sender, args) => Layout();

			if (inputManager != null)
			{
				InputDetector = new InputDetector(this, inputManager);
			}
		}

		public void Update(TimeSpan elapsedGameTime)
		{
			_stack.Update(elapsedGameTime);

			if (Picture != null)
				Picture.Update(elapsedGameTime);
		}

		public void Draw(Color tint)
		{
			if (InputDetector != null && InputDetector.IsPressed)
				tint = TintMixer.Mix(tint, Color.Gray, TintMixMode.TintAndRgba);

			_stack.Draw(tint);

			if (Picture != null)
				Picture.Draw(tint);
		}

		public BoundingBox GetInnerPicBoundingBox()
		{
			// Returns a new box built from the picture's current rectangle; a picture must already
			// be assigned.
			return new BoundingBox(_picture.BoundingBox.Rectangle);
		}

		private bool _layoutOngoing;

		private void Layout()
		{
			if (_layoutOngoing || Picture == null)
				return;

			_layoutOngoing = true;

			// For example, a 100x100 stack gives an 84x84 picture centred on it, leaving a margin
			// of 8 on each side.
			Picture.BoundingBox.Size = BoundingBox.Size * 0.84f;
			Picture.BoundingBox.Center = BoundingBox.Center;

			_layoutOngoing = false;
		}

		private void PicSizeChanged(object sender, EventArgs e)
		{
			Layout();
		}

		public void HandleInput()
		{
			if (InputDetector != null)
				InputDetector.HandleInput();
		}
	}
}
