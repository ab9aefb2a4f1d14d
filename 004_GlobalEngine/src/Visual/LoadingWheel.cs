using System;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GlobalEngine.Visual
{
	/// <summary>
	/// A texture that spins about its centre while it updates.
	/// </summary>
	public class LoadingWheel : TextureBase
	{
		/// <summary>
		/// One turn a second.
		/// </summary>
		public float RadiansPerSecond { get; set; }

		public LoadingWheel(Texture2D texture, SpriteBatch spriteBatch)
			: base(texture, spriteBatch, RectangleF.Empty)
		{
			RadiansPerSecond = MathHelper.TwoPi;
			BoundingBox.OriginNormalized = new Vector2(0.5f);
		}

		public override void Update(TimeSpan elapsedGameTime)
		{
			BoundingBox.RotationRadians += RadiansPerSecond * (float)elapsedGameTime.TotalSeconds;
		}

		public override void Draw(Color tint)
		{
			DrawTex(tint);
		}

		public override IVisualComponent GetDeepCopy()
		{
			return new LoadingWheel(Texture, SpriteBatch) { RadiansPerSecond = RadiansPerSecond };
		}
	}
}
