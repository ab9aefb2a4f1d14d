/*
 * Shows a single text that is shortened to fit its bounding box rather than wrapped. Construction,
 * setting non-empty Text and every size change of the box run SetupCutoffText. It drops trailing
 * characters until LayoutHelper.GetWidthRespectRatio, applied to the measured size at the box
 * height, is no greater than the box width, and marks a cut with "...". It then sets SpriteScale
 * to LayoutHelper.FitIntoRespectRatio's fitted size divided by the measured size.
 */
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace GlobalEngine.Visual
{
	public class CutoffLabel : TextBase
	{
		public string Text
		{
			get
			{
				return _originalText;
			}
			set
			{
				_originalText = value;

				// Null and empty text hide the label and clear FormattedText, which raises
				// TextChanged in the base.
				if (String.IsNullOrEmpty(_originalText))
				{
					DrawEnabled = false;
					FormattedText = String.Empty;
					return;
				}

				SetupCutoffText();
			}
		}

		private string _originalText = string.Empty;

		public CutoffLabel(SpriteFont spriteFont, SpriteBatch spriteBatch)
			: this(spriteFont, spriteBatch, RectangleF.Empty)
		{ }

		public CutoffLabel(SpriteFont spriteFont, SpriteBatch spriteBatch, RectangleF area)
			: base(spriteFont, spriteBatch, area)
		{
			WireEvents();
			SetupCutoffText();
		}

		public override IVisualComponent GetDeepCopy()
		{
			return new CutoffLabel(SpriteFont, SpriteBatch, BoundingBox.Rectangle)
			       {
				       Text = Text
			       };
		}

		private void SetupCutoffText()
		{
			if (Text == String.Empty)
			{
				DrawEnabled = false;
				return;
			}
			DrawEnabled = true;
			Vector2 textSize = SpriteFont.MeasureString(_originalText);
			var text = _originalText;
			while (text != String.Empty && LayoutHelper.GetWidthRespectRatio(textSize.X, textSize.Y, BoundingBox.Height) > BoundingBox.Width)
			{
				text = text.Remove(text.Length - 1);
				textSize = SpriteFont.MeasureString(text);
			}
			// Trimmed text loses three more characters to make room for the dots, so "Hello world"
			// cut to "Hello wo" becomes "Hello..."; cuts of three characters or fewer get no dots.
			if (text.Length > 3 && text != _originalText)
			{
				text = text.Remove(text.Length - 3);
				text += "...";
			}
			// Nothing fits, so nothing is drawn.
			if (text == String.Empty)
			{
				DrawEnabled = false;
				return;
			}
			textSize = SpriteFont.MeasureString(text);
			Vector2 scaledBoundingBox = LayoutHelper.FitIntoRespectRatio(textSize, new Vector2(BoundingBox.Width, BoundingBox.Height));
			SpriteScale = new Vector2(scaledBoundingBox.X / textSize.X, scaledBoundingBox.Y / textSize.Y);
			FormattedText = text;
		}

		private void WireEvents()
		{
			BoundingBox.SizeChanged += (sender, args) => SetupCutoffText();
		}
	}
}
