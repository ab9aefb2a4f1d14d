using System;
using System.Text;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GlobalEngine.Visual
{
	/// <summary>
	/// Text in a box of fixed size: lines break at "\n" and words wrap at the box width, and the
	/// text is scaled down when the lines are taller than the box.
	/// </summary>
	public class TextBox : TextBase
	{
		private string _text = String.Empty;

		public string Text
		{
			get { return _text; }
			set
			{
				_text = value ?? String.Empty;
				Wrap();
			}
		}

		public TextBox(SpriteFont spriteFont, SpriteBatch spriteBatch, RectangleF area)
			: base(spriteFont, spriteBatch, area)
		{
			SpriteScale = Vector2.One;
			BoundingBox.SizeChanged += (sender, args) => Wrap();
		}

		public override IVisualComponent GetDeepCopy()
		{
			return new TextBox(SpriteFont, SpriteBatch, BoundingBox.Rectangle) { Tint = Tint, Text = Text };
		}

		private void Wrap()
		{
			DrawEnabled = _text != String.Empty;
			var lines = new StringBuilder();
			foreach (var paragraph in _text.Split('\n'))
			{
				var line = String.Empty;
				foreach (var word in paragraph.Split(' '))
				{
					var candidate = line == String.Empty ? word : line + " " + word;
					if (line != String.Empty && SpriteFont.MeasureString(candidate).X > BoundingBox.Width)
					{
						lines.Append(line).Append('\n');
						candidate = word;
					}
					line = candidate;
				}
				lines.Append(line).Append('\n');
			}
			FormattedText = lines.ToString().TrimEnd('\n');

			Vector2 textSize = SpriteFont.MeasureString(FormattedText);
			float scale = 1;
			if (textSize.X > BoundingBox.Width && BoundingBox.Width > 0)
				scale = BoundingBox.Width / textSize.X;
			if (textSize.Y * scale > BoundingBox.Height && BoundingBox.Height > 0)
				scale = BoundingBox.Height / textSize.Y;
			SpriteScale = new Vector2(scale);
		}
	}
}
