/*
 * Plays a sprite-sheet animation by moving the inherited SrcRect across a grid of equal-sized
 * frames in the texture. Update adds game time, and once more than one frame's duration has built
 * up, AdvanceFrame and CalculateNextFrame step CurrentFrame. The CurrentFrame setter wraps or
 * clamps the frame, recomputes the source rectangle and restarts the timer. Playback stays within
 * the StartFrame to EndFrame range and follows PlayMode, and entering Pause raises Paused.
 */
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace GlobalEngine.Visual
{
	public class AnimationTexture : TextureBase
	{
		public ushort FrameCount { get; private set; }

		public ushort StartFrame { get; private set; }

		public ushort EndFrame { get; private set; }

		public TimeSpan SingleFrameDuration { get; set; }

		public ushort CurrentFrame
		{
			get
			{
				return _currentFrame;
			}
			set
			{
				_currentFrame = value;
				// Frames past EndFrame stay on EndFrame in Once mode and go back to StartFrame
				// otherwise; frames below StartFrame are not corrected here.
				if (_currentFrame > EndFrame)
				{
					if (PlayMode == PlaybackMode.Once)
						_currentFrame = EndFrame;
					else
						_currentFrame = StartFrame;
				}
				// Frames run left to right, then top to bottom: a 512-pixel-wide atlas with
				// 128x128 frames has 4 columns, so frame 6 maps to column 2, row 1, giving X 256
				// and Y 128.
				SrcRect = new Rectangle((_currentFrame % _atlasFrameDimensions.X) * SrcRect.Value.Width, SrcRect.Value.Y, SrcRect.Value.Width, SrcRect.Value.Height);
				SrcRect = new Rectangle(SrcRect.Value.X, (_currentFrame / _atlasFrameDimensions.X) * SrcRect.Value.Height, SrcRect.Value.Width, SrcRect.Value.Height);
				_elapsedTime = TimeSpan.Zero;
			}
		}

		private PlaybackMode _playbackMode;
		private ushort _currentFrame;

		private readonly Int2 _atlasFrameDimensions;

		public PlaybackMode PlayMode
		{
			get
			{
				return _playbackMode;
			}
			set
			{
				if (_playbackMode == value) return;
				_playbackMode = value;
				if (_playbackMode == PlaybackMode.Pause && Paused != null)
					Paused(this, null);
			}
		}

		private TimeSpan _elapsedTime;

		public TimeSpan TotalDuration
		{
			// Counts both ends of the range: frames 0 to 9 at 33 ms give 330 ms, and the setter
			// divides back, dropping leftover ticks.
			get { return new TimeSpan(SingleFrameDuration.Ticks * (EndFrame - StartFrame + 1)); }
			set { SingleFrameDuration = new TimeSpan(value.Ticks / (EndFrame - StartFrame + 1)); }
		}

		public event EventHandler Paused;

		public AnimationTexture(Texture2D textureAtlas, ushort totalNumFrames, Int2 sampleSize, SpriteBatch spriteBatch)
			: this(textureAtlas, totalNumFrames, sampleSize, spriteBatch, new RectangleF())
		{ }

		public AnimationTexture(Texture2D textureAtlas, ushort frameCount, Int2 sampleSize, 
			SpriteBatch spriteBatch, RectangleF drawArea)
			: base(textureAtlas, spriteBatch, drawArea)
		{
			_currentFrame = 0;
			FrameCount = frameCount;
			StartFrame = 0;
			EndFrame = (ushort)(frameCount - 1);

			SrcRect = new Rectangle(0, 0, sampleSize.X, sampleSize.Y);
			// Atlas columns and rows; integer division ignores any partial frame at the right or
			// bottom edge.
			_atlasFrameDimensions.X = Texture.Width / sampleSize.X;
			_atlasFrameDimensions.Y = Texture.Height / sampleSize.Y;
			PlayMode = PlaybackMode.Loop;

			SingleFrameDuration = new TimeSpan(0, 0, 0, 0, 33);
		}

		public override void Update(TimeSpan elapsedGameTime)
		{
			if (PlayMode == PlaybackMode.Pause) return;
			// The tick's time is added first, so the tick that ends a frame counts towards it.
			_elapsedTime += elapsedGameTime;
			if (_elapsedTime > SingleFrameDuration)
				AdvanceFrame();
		}

		public override void Draw(Color tint)
		{
			DrawTex(tint);
		}

		public void SetFrameRange(ushort startFrame, ushort endFrame)
		{
			StartFrame = startFrame;
			EndFrame = endFrame;
			if (CurrentFrame > EndFrame || CurrentFrame < startFrame)
				CurrentFrame = StartFrame;
		}

		public void ResetFrameRange()
		{
			SetFrameRange(0, (ushort)(FrameCount - 1));
		}

		public override IVisualComponent GetDeepCopy()
		{
			// The copy gets the full frame range starting at frame 0; the source's frame range and
			// current frame are not carried over.
			return new AnimationTexture
				(Texture, FrameCount, new Int2(SrcRect.Value.Width, SrcRect.Value.Height), SpriteBatch, BoundingBox.Rectangle)
			       {
				       // The per-frame duration is copied, so the copy plays at the source's speed.
				       SingleFrameDuration = SingleFrameDuration,
				       PlayMode = PlayMode
			       };
		}

		private void AdvanceFrame()
		{
			// Once mode stops and fires Paused once EndFrame has been shown.
			if (CurrentFrame < EndFrame)
				CalculateNextFrame();
			else if (PlayMode == PlaybackMode.Loop)
				CalculateNextFrame();
			else
				PlayMode = PlaybackMode.Pause;
		}

		private void CalculateNextFrame()
		{
			_elapsedTime -= SingleFrameDuration;
			// Counts the whole frames still owed after the first: with 33 ms frames and 80 ms
			// built up, 47 ms remain, so extra is 1, the remainder is 14 ms and the frame moves by
			// 2.
			ushort extra = (ushort)(_elapsedTime.TotalMilliseconds / SingleFrameDuration.TotalMilliseconds);
			var remainder = new TimeSpan(_elapsedTime.Ticks % SingleFrameDuration.Ticks);
			// A jump past EndFrame is not wrapped by its excess; the setter sends it to
			// StartFrame, or to EndFrame in Once mode.
			CurrentFrame = (ushort)(CurrentFrame + 1 + extra);
			// Set after the frame, whose setter restarts the timer.
			_elapsedTime = remainder;
		}
	}
}
