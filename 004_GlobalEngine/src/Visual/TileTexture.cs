using System;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace GlobalEngine.Visual
{
	/// <summary>
	/// Repeats a texture over its box in tiles of a fixed size; the tiles on the right and bottom
	/// edges are cut to the box.
	/// </summary>
	public class TileTexture : IComponent
	{
		private readonly ISpriteBatchManager _spriteBatchManager;
		private readonly Texture2D _texture;

		public BoundingBox BoundingBox { get; private set; }
		public Vector2 TileSize { get; private set; }
		public Color Tint { get; set; }

		public TileTexture(Vector2 tileSize, ISpriteBatchManager spriteBatchManager, Texture2D texture, RectangleF area)
		{
			TileSize = tileSize;
			_spriteBatchManager = spriteBatchManager;
			_texture = texture;
			Tint = Color.White;
			BoundingBox = new BoundingBox(area);
		}

		public void Update(TimeSpan elapsedGameTime)
		{
		}

		public void Draw(Color tint)
		{
			tint = TintMixer.Mix(Tint, tint);
			var box = BoundingBox.Rectangle;
			for (float y = 0; y < box.Height; y += TileSize.Y)
			{
				for (float x = 0; x < box.Width; x += TileSize.X)
				{
					// The part of a tile that fits in the box, in the texture's own pixels.
					var fraction = new Vector2(Math.Min(1, (box.Width - x) / TileSize.X), Math.Min(1, (box.Height - y) / TileSize.Y));
					var source = new Rectangle(0, 0, (int)Math.Ceiling(_texture.Width * fraction.X), (int)Math.Ceiling(_texture.Height * fraction.Y));
					var destination = new Rectangle((int)(box.X + x), (int)(box.Y + y), (int)Math.Ceiling(TileSize.X * fraction.X), (int)Math.Ceiling(TileSize.Y * fraction.Y));
					_spriteBatchManager.SpriteBatch.Draw(_texture, destination, source, tint);
				}
			}
		}
	}
}
