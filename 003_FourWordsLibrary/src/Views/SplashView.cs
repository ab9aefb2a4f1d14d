/*
 * Implements IScreenView with no visuals: it keeps only the host screen, exposes that screen's
 * bounding box, and does nothing in Update or Draw.
 */
using System;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.ScreenUtils;
using Microsoft.Xna.Framework;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace FourWordsLibrary.Views
{
	public class SplashView : IScreenView
	{
		public BoundingBox BoundingBox
		{
			get { return Screen.BoundingBox; }
		}

		public Screen Screen { get; private set; }

		public SplashView(AssetManager assetManager, Screen screen)
		{
			Screen = screen;
		}

		public void Update(TimeSpan elapsedGameTime)
		{
		}

		public void Draw(Color tint)
		{
		}
	}
}
