/*
 * Draws a tiled background stretched over this object's own box. An optional title-bar texture is
 * laid over it, spans the full width, keeps its aspect ratio and is pinned to the top edge. Any
 * change to the box size runs Layout, which repositions both children, and SetTitleBar also lays
 * out at once. The title's detector is polled only while TitleDetectsInput is set, and its clicks
 * are raised again as TitleClicked with this Background as sender.
 */
using System;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using GlobalEngine.TouchInput;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;
using IDrawable = GlobalEngine.Base.IDrawable;

namespace FourWordsLibrary.Utils
{
    public class Background : IBounded, IDrawable, IInputHandler
    {
        /// <summary>
        /// Uses 128-unit tiles. It starts with an empty rectangle and gets its real size and
        /// position from Layout.
        /// </summary>
        private readonly TileTexture _background;
        private Texture _title;
        private readonly ISpriteBatchManager _spriteBatchManager;
        private InputDetector _titleInputDetector;
        private InputManager _inputManager;

        public event EventHandler TitleClicked;

        public BoundingBox BoundingBox { get; private set; }

        public BoundingBox TitleBoundingBox
        {
            get
            {
                return _title.BoundingBox;
            }
        }
        
        public bool TitleDetectsInput { get; set; }

        public Background(AssetManager assetManager, ISpriteBatchManager spriteBatchManager, InputManager inputManager)
        {
            _inputManager = inputManager;
            _spriteBatchManager = spriteBatchManager;
            BoundingBox = new BoundingBox();

            _background = new TileTexture(new Vector2(128), spriteBatchManager, assetManager.LoadKey<Texture2D>("Background"),
                RectangleF.Empty);
            _background.BoundingBox.SetParent(this, default(ParentSyncType));

            // Each size change fits the background and title to the new box.
            BoundingBox.SizeChanged += (sender, args) => Layout();
        }

        public void Draw(Color tint)
        {
            _background.Draw(tint);
            if (_title != null)
            {
                // _titleInputDetector is never null when _title is set, because SetTitleBar
                // assigns both. Darkening needs the title to accept input and be held down right
                // now.
                if (TitleDetectsInput && _titleInputDetector.IsPressed)
                {
                    // Only the title gets the darkened tint, because the background was already
                    // drawn with the caller's tint.
                    tint = TintMixer.Mix(tint, Color.Gray, TintMixMode.Darken);
                }
                _title.Draw(tint);
            }
        }

        public void SetTitleBar(Texture2D titleBar)
        {
            if (_title != null)
            {
                // The old title's box is detached from this parent before the field is replaced.
                _title.BoundingBox.SetParentToNull();
            }
            _title = new Texture(titleBar, _spriteBatchManager.SpriteBatch);
            _title.BoundingBox.SetParent(this, default(ParentSyncType));
            // Each new title gets a new detector. The old detector and its handler stay
            // unreferenced here and are no longer polled.
            _titleInputDetector = new InputDetector(_title, _inputManager);
            _titleInputDetector.Clicked += (sender, args) =>
            {
                if (TitleClicked != null)
                {
                    TitleClicked(this, EventArgs.Empty);
                }
            };
            Layout();
        }

        private void Layout()
        {
            if (_title != null)
            {
                _title.BoundingBox.Width = BoundingBox.Width;
                // The height comes from the texture size and the full width, so the title keeps
                // its proportions at any panel width.
                _title.BoundingBox.Height = LayoutHelper.GetHeightRespectRatio(_title.TextureSize, _title.BoundingBox.Width);
                _title.BoundingBox.CenterX = BoundingBox.CenterX;
                _title.BoundingBox.Top = BoundingBox.Top;
            }
            _background.BoundingBox.Size = BoundingBox.Size;
            _background.BoundingBox.TopLeft = BoundingBox.TopLeft;
        }

        public void HandleInput()
        {
            // Until SetTitleBar has run there is no detector, so the null check skips polling.
            if (_titleInputDetector != null && TitleDetectsInput)
            {
                _titleInputDetector.HandleInput();
            }
        }
    }
}
