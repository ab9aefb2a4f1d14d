/*
 * Holds a texture that is drawn through TextureBase's DrawTex only while IsVisible is true, and
 * Update does nothing. GetDeepCopy builds a second instance with the same settings.
 */
using System;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GlobalEngine.Visual
{
	/// <summary>
	/// A whole texture stretched to its bounding box, drawn while visible.
	/// </summary>
	public class Texture : TextureBase
	{
		public bool IsVisible { get; set; }

		public Texture(Texture2D texture, SpriteBatch spriteBatch)
			: this(texture, spriteBatch, RectangleF.Empty)
		{ }

		public Texture(Texture2D texture, SpriteBatch spriteBatch, RectangleF drawArea)
			: base(texture, spriteBatch, drawArea)
		{
			IsVisible = true;
		}

		public override void Update(TimeSpan elapsedGameTime)
		{
		}

		public override void Draw(Color tint)
		{
			if (IsVisible)
				DrawTex(tint);
		}

		public override IVisualComponent GetDeepCopy()
		{
			// The copy shares the same Texture2D and SpriteBatch objects, and it takes the
			// rectangle, tint, scale, mix mode, layer depth, sprite effect and visibility as they
			// are at this moment.
			return new Texture(Texture, SpriteBatch, BoundingBox.Rectangle)
			       {
				       Tint = Tint,
				       Scale = Scale,
				       TintMixMode = TintMixMode,
				       LayerDepth = LayerDepth,
				       SpriteEffect = SpriteEffect,
				       IsVisible = IsVisible
			       };
		}
	}
}
