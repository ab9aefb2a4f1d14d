/*
 * Screen that offers a review button and a Facebook like button, each shown only while its Enabled
 * flag is true, plus a back-tap area in the title bar. Changing either flag runs Layout. Layout
 * splits the space below the title into three cells with the buttons in the outer two. When just
 * one button is enabled, it is moved to the centre of that space instead. The view has no
 * per-frame logic; input is left to the buttons and the InputDetector.
 */
using System;
using FourWordsLibrary.Utils;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.ScreenUtils;
using GlobalEngine.TouchInput;
using GlobalEngine.UI;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWordsLibrary.Views
{
    public class FreebiesView : IScreenView
    {
        private BoundingBox _backBtnArea;
        private readonly Background _background;
        /// <summary>
        /// Size and position come from the Screen, and the background follows them through its
        /// parent link.
        /// </summary>
        public BoundingBox BoundingBox { get { return Screen.BoundingBox; } }
        public Screen Screen { get; private set; }

        public BasicButton ReviewBtn { get; private set; }
        public BasicButton FBLikeBtn { get; private set; }
        public InputDetector BackBtn { get; private set; }

        public bool ReviewEnabled
        {
            get { return _reviewEnabled; }
            set
            {
                // Skipping unchanged values avoids a needless relayout.
                if (_reviewEnabled == value) return;
                _reviewEnabled = value;
                Layout();
            }
        }

        public bool FbLikeEnabled
        {
            get { return _fbLikeEnabled; }
            set
            {
                if (_fbLikeEnabled == value) return;
                _fbLikeEnabled = value;
                Layout();
            }
        }

        /// <summary>
        /// Both start false, so nothing is laid out or drawn for the buttons until a setter changes
        /// a flag.
        /// </summary>
        private bool _reviewEnabled;
        private bool _fbLikeEnabled;

        public FreebiesView(AssetManager assetManager, InputManager inputManager, Screen screen)
        {
            Screen = screen;

            _background = new Background(assetManager, Screen.SpriteBatchManager, inputManager);
            _background.BoundingBox.SetParent(this, ParentSyncType.PositionOnly, ParentSyncType.SizeOnly);
            _background.SetTitleBar(assetManager.LoadKey<Texture2D>("FreebiesTitle"));

            ReviewBtn = new BasicButton(inputManager);
            ReviewBtn.SetIcon(new Texture(assetManager.LoadKey<Texture2D>("ReviewBtn"), Screen.SpriteBatch));

            FBLikeBtn = new BasicButton(inputManager);
            FBLikeBtn.SetIcon(new Texture(assetManager.LoadKey<Texture2D>("FacebookLikeBtn"), Screen.SpriteBatch));

            _backBtnArea = new BoundingBox();
            // The back-tap area is a square half the title bar's height, centred vertically on the
            // title at the left edge. It is computed only once, here.
            _backBtnArea.Size = new Vector2(_background.TitleBoundingBox.Height/2);
            _backBtnArea.CenterY = _background.TitleBoundingBox.CenterY;
            _backBtnArea.Left = _background.BoundingBox.Left;

            BackBtn = new InputDetector(_backBtnArea, inputManager);
        }

        public void Update(TimeSpan elapsedGameTime)
        {
        }

        public void Draw(Color tint)
        {
            _background.Draw(tint);

            if(ReviewEnabled)
                ReviewBtn.Draw(tint);

            if (FbLikeEnabled)
                FBLikeBtn.Draw(tint);
        }

        private void Layout()
        {
            // The usable area starts below the title bar. A 480x800 screen with a 100-high title
            // gives 480x700 starting at y 100.
            var available =
                new BoundingBox(new RectangleF(BoundingBox.Left, _background.TitleBoundingBox.Bottom, BoundingBox.Width, BoundingBox.Height - _background.TitleBoundingBox.Height));

            var grid = new Grid(3, 1, available.Rectangle);
            // The middle cell gets a small ratio and acts as a gap between the two buttons.
            grid.SetRatio(GridAcess.Row, 1, 0.1f);
            // The grid shrinks to 90% and is recentred, leaving a margin around the buttons.
            grid.BoundingBox.Size *= 0.9f;
            grid.BoundingBox.Center = available.Center;

            grid.AddElement(ReviewBtn, Int2.Zero, HorizentalAlign.Center, VerticalAlign.Center);
            grid.AddElement(FBLikeBtn, new Int2(2, 0), HorizentalAlign.Center, VerticalAlign.Center);
            grid.Clear();

            // With both buttons enabled they keep their grid cells; with neither enabled, nothing
            // is moved.
            if (ReviewEnabled && !FbLikeEnabled)
                ReviewBtn.BoundingBox.Center = available.Center;
            else if (!ReviewEnabled && FbLikeEnabled)
                FBLikeBtn.BoundingBox.Center = available.Center;
        }
    }
}
