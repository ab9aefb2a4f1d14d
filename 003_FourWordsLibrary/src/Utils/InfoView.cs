/*
 * A panel that covers its area with a see-through black background. It has a large header with a
 * subheader under it, two thin horizontal separators, and a next button with a text label near the
 * bottom. Layout runs only from Initialize, which then sets Initialized. Before that MidArea is
 * empty; afterwards it is the band between the two separators. Layout fits the labels to their
 * current text, so text set after Initialize is not fitted again here.
 */
using System;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using GlobalEngine.TouchInput;
using GlobalEngine.UI;
using GlobalEngine.Visual;
using GlobalEngine.VarStorageUtils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Math = System.Math;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWordsLibrary.Utils
{
    public class InfoView : IComponent, IInitializable
    {
        private readonly Texture _background;

        public BoundingBox BoundingBox { get; private set; }
        public bool Initialized { get; private set; }
        /// <summary>
        /// Worked out on every read from where the separators are now. For example, an upper bottom
        /// of 150 and a lower top of 600 give a full-width band 450 high.
        /// </summary>
        public RectangleF MidArea
        {
            get
            {
                if (Initialized)
                {
                    return new RectangleF(BoundingBox.Left, UpperSeperator.BoundingBox.Bottom,
                        BoundingBox.Width, LowerSeperator.BoundingBox.Top - UpperSeperator.BoundingBox.Bottom);
                }
                return RectangleF.Empty;
            }
        }
        public BasicButton Btn { get; set; }
        public TextLabel Header { get; set; }
        public TextLabel SubHeader { get; set; }
        public TextLabel BtnText { get; set; }

        private Texture UpperSeperator { get; set; }
        private Texture LowerSeperator { get; set; }

        public InfoView(RectangleF area, InputManager inputManager, AssetManager assetManager, SpriteBatch spriteBatch)
        {
            BoundingBox = new BoundingBox(area);
            // The configured opacity scales the black, which sets how much of the scene behind
            // shows through.
            _background = VisualHelper.Instance.GetTexture(Color.Black * Consts.Get<float>("BkgrndOpacity"));

            // There are two separate textures so each separator can be placed on its own. Both are
            // white at 15% opacity.
            UpperSeperator = VisualHelper.Instance.GetTexture(Color.White * 0.15f);
            LowerSeperator = VisualHelper.Instance.GetTexture(Color.White * 0.15f);

            Header = new TextLabel(assetManager.LoadKey<SpriteFont>("LargeBoldFont"), spriteBatch);
            Header.BoundingBox.OriginNormalized = new Vector2(0.5f);
            SubHeader = new TextLabel(assetManager.LoadKey<SpriteFont>("RegularFont"), spriteBatch);
            SubHeader.BoundingBox.OriginNormalized = new Vector2(0.5f);

            Btn = new BasicButton(inputManager, new Texture(assetManager.LoadKey<Texture2D>("NextBtn"), spriteBatch));
            BtnText = new TextLabel(assetManager.LoadKey<SpriteFont>("RegularFont"), spriteBatch);
            BtnText.BoundingBox.OriginNormalized = new Vector2(0.5f);
            // The text follows the button through parenting and is passed to the button as its
            // icon at the configured scale. Draw never draws BtnText directly.
            BtnText.BoundingBox.SetParent(Btn, default(ParentSyncType));
            BtnText.SetShadow(Color.White, new Vector2(0, Consts.Get<float>("DropShadow")), false);
            Btn.SetIcon(BtnText, Consts.Get<float>("BtnTextScale"));
        }

        /// <summary>
        /// The argument is not used. Later changes to the box size do not run Layout again.
        /// </summary>
        public void Initialize(object obj)
        {
            Layout();
            Initialized = true;
        }

        public void Update(TimeSpan elapsedGameTime)
        {

        }

        public void Draw(Color tint)
        {
            _background.Draw(tint);
            UpperSeperator.Draw(tint);
            LowerSeperator.Draw(tint);
            Header.Draw(tint);
            SubHeader.Draw(tint);
            Btn.Draw(tint);
        }

        private void Layout()
        {
            _background.BoundingBox.Rectangle = this.BoundingBox.Rectangle;

            UpperSeperator.BoundingBox.Size = new Vector2(BoundingBox.Width, 2);
            LowerSeperator.BoundingBox.Size = new Vector2(BoundingBox.Width, 2);

            // The header starts at 90% of the width and 15% of the height before it is fitted. The
            // subheader box comes from the fitted header: 90% of its width and height. For a
            // 1000x800 view, a header left at 900x120 gives a subheader of 810x108.
            Header.BoundingBox.Size = new Vector2(BoundingBox.Width * 0.9f, BoundingBox.Height * 0.15f);
            Header.FitToContents();
            SubHeader.BoundingBox.Size = new Vector2((Header.BoundingBox.Width * 0.90f), Header.BoundingBox.Height * 0.9f);
            SubHeader.FitToContents();

            // DistributeVertically, run below, sets these vertical positions again.
            Header.BoundingBox.CenterX = BoundingBox.CenterX;
            Header.BoundingBox.Top = BoundingBox.Top;
            SubHeader.BoundingBox.CenterX = BoundingBox.CenterX;
            SubHeader.BoundingBox.Top = Header.BoundingBox.Bottom;

            // Only the vertical span counts. Its height is the larger of 20% of the view height
            // and the two label heights together, so both labels always fit. For example, 800 tall
            // with labels of 100 and 90 gives max(160, 190) = 190.
            RectangleF headerArea = new RectangleF(0, BoundingBox.Top, 0,
                Math.Max(BoundingBox.Height * 0.2f, Header.BoundingBox.Height + SubHeader.BoundingBox.Height));
            LayoutHelper.DistributeVertically(headerArea, new IBounded[] { Header, SubHeader });

            UpperSeperator.BoundingBox.CenterX = BoundingBox.CenterX;
            // Leaves a gap of half the subheader's height below it.
            UpperSeperator.BoundingBox.Top = SubHeader.BoundingBox.Bottom + SubHeader.BoundingBox.Height / 2;
            
            // A strip 17.5% of the view height, lined up with the view's bottom edge. The button
            // is centred inside it.
            RectangleF btnArea = new RectangleF(BoundingBox.Left, 0, BoundingBox.Width, BoundingBox.Height * 0.175f);
            btnArea.Bottom = BoundingBox.Bottom;
            // The button keeps its texture's aspect ratio within half the width and 10% of the
            // height. The cast depends on the constructor having made the button's background a
            // Texture.
            Btn.BoundingBox.Size = LayoutHelper.FitIntoRespectRatio(((Texture)Btn.Background).TextureSize,
                new Vector2(BoundingBox.Width * 0.5f, BoundingBox.Height * 0.1f));
            Btn.BoundingBox.Center = btnArea.Center;

            // The lower separator sits right at the top edge of the button strip, and this sets
            // where MidArea ends.
            LowerSeperator.BoundingBox.Bottom = btnArea.Top;
            LowerSeperator.BoundingBox.CenterX = BoundingBox.CenterX;
        }
    }
}
