/*
 * Shows one string scaled to its box. Setting Text or resizing the box calls FitText, which
 * measures the string with the font and sets SpriteScale so that it fits, or turns drawing off
 * when the text is empty.
 */
using System;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GlobalEngine.Visual
{
	/// <summary>
	/// A label whose text is scaled, keeping its proportions, to fit the box. A box with no size
	/// draws the text at its natural size.
	/// </summary>
	public class TextLabel : TextBase
	{
		public string Text
		{
			get { return FormattedText; }
			set
			{
				// Null becomes empty, so FitText and MeasureString never see null.
				FormattedText = value ?? String.Empty;
				FitText();
			}
		}

		public TextLabel(SpriteFont spriteFont, SpriteBatch spriteBatch)
			: this(spriteFont, spriteBatch, RectangleF.Empty)
		{ }

		public TextLabel(SpriteFont spriteFont, SpriteBatch spriteBatch, RectangleF area)
			: base(spriteFont, spriteBatch, area)
		{
			SpriteScale = Vector2.One;
			// Resizing the box fits the text again.
			BoundingBox.SizeChanged += (sender, args) => FitText();
		}

		public void SetShadow(Color shadowColor, Vector2 shadowOffset)
		{
			SetShadow(shadowColor, shadowOffset, false);
		}

		public override IVisualComponent GetDeepCopy()
		{
			var copy = new TextLabel(SpriteFont, SpriteBatch, BoundingBox.Rectangle)
			           {
				           Tint = Tint,
				           Scale = Scale,
				           TintMixMode = TintMixMode,
				           Text = Text
			           };
			// The shadow is copied only when it is enabled.
			if (ShadowEnabled)
				copy.SetShadow(ShadowColor, ShadowOffset, ShadowEnvelope);
			return copy;
		}

		private void FitText()
		{
			DrawEnabled = FormattedText != String.Empty;
			if (!DrawEnabled)
				return;

			Vector2 textSize = SpriteFont.MeasureString(FormattedText);
			// An empty box or a string that measures zero would divide by zero below, so scale 1
			// is used.
			if (BoundingBox.Width <= 0 || BoundingBox.Height <= 0 || textSize.X <= 0 || textSize.Y <= 0)
			{
				SpriteScale = Vector2.One;
				return;
			}
			Vector2 fitted = LayoutHelper.FitIntoRespectRatio(textSize, BoundingBox.Size);
			// The scale on each axis is the fitted size over the measured size; text of 200x40
			// fitted to 100x20 gets 0.5 on both.
			SpriteScale = new Vector2(fitted.X / textSize.X, fitted.Y / textSize.Y);
		}
	}
}
