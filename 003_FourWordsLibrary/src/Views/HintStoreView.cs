/*
 * Shows a hint store screen that first shows a "retrieving" state with a label, loading wheel and
 * cancel button, then, once SetItems supplies the packs, a "presenting" state that lists them in a
 * grid. The view owns the shared pieces drawn every frame beneath the current state: a screen-wide
 * dark fade, three stacked page backgrounds and a logo. Update, Draw and HandleInput pass through
 * to whichever state the state manager holds. Each state raises its own events, and the view
 * re-raises them as its public events. The states size themselves from the view's _background and
 * _logo, so the view's Layout must run before either state lays out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using GlobalEngine.ScreenUtils;
using GlobalEngine.TouchInput;
using GlobalEngine.UI;
using GlobalEngine.VarStorageUtils;
using GlobalEngine.Visual;
using FourWordsLibrary.HintStore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;
using MathHelper = Microsoft.Xna.Framework.MathHelper;

namespace FourWordsLibrary.Views
{
    public partial class HintStoreView : IScreenView
    {
        #region Private Fields
        /// <summary>
        /// Fraction of the front page's width given to the logo's fitting box.
        /// </summary>
        private const float BadgeToTotalWidthRatio = 0.136f;
        /// <summary>
        /// Each back page is shifted right and down by this fraction of the page area's width.
        /// </summary>
        private const float PageDisplacementRatio = 0.01f;
        private readonly Texture _blackFade;
        private readonly Texture _background;
        private readonly Texture _background1;
        private readonly Texture _background2;
        private readonly Texture _logo;
        private readonly InputManager _inputManager;
        private readonly AssetManager _assetManager;
        private readonly StateRetrieving _stateRetrieving;
        private readonly StatePresenting _statePresenting;

        private static readonly Color BackgroundColor = new Color(231, 231, 227);
        private static readonly Color BackgroundColor1 = new Color(153, 153, 150);
        private static readonly Color BackgroundColor2 = new Color(77, 77, 75);
        private static readonly Color LightBlack = new Color(147, 149, 152);
        /// <summary>
        /// Twice the shared "Margin" constant; used as inset on the page sides, the grid and the
        /// logo.
        /// </summary>
        private static readonly float SideMargin = Consts.Get<float>("Margin") * 2f;
        private readonly StateManager<IHintsStoreViewState> _stateManager = new StateManager<IHintsStoreViewState>();
        #endregion
        #region Public Properties
        /// <summary>
        /// The view fills the host screen, so all its placement is relative to the screen's box.
        /// </summary>
        public BoundingBox BoundingBox => Screen.BoundingBox;
        public Screen Screen { get; private set; }
        public bool RemoveAdsNoticeVisible { get; set; }
        /// <summary>
        /// Left at the bool default of false; while false, the presenting state neither draws the
        /// restore button nor passes input to it.
        /// </summary>
        public bool RestorePurchasesVisible { get; set; }
        #endregion
        #region Public Events
        public event EventHandler<HintBuyRequestEventArgs> HintBuyRequested;
        /// <summary>
        /// Raised when the presenting state's cancel button is clicked, while
        /// CancelRetrievalInvoked covers cancel during retrieval.
        /// </summary>
        public event EventHandler ExitInvoked;
        public event EventHandler CancelRetrievalInvoked;
        public event EventHandler RestorePurchasesInvoked;
        #endregion
        #region Public Methods
        public HintStoreView(AssetManager assetManager, InputManager inputManager, Screen hostScreen)
        {
            _assetManager = assetManager;
            _inputManager = inputManager;
            Screen = hostScreen;
            // The notice shows unless a caller turns it off.
            RemoveAdsNoticeVisible = true;
            // A 90% opaque black layer sized to the whole screen, dimming whatever lies behind the
            // store.
            _blackFade = VisualHelper.Instance.GetTexture(Color.Black * 0.9f);
            _blackFade.BoundingBox.Rectangle = BoundingBox.Rectangle;
            _background = VisualHelper.Instance.GetTexture(BackgroundColor);
            _background1 = VisualHelper.Instance.GetTexture(BackgroundColor1);
            _background2 = VisualHelper.Instance.GetTexture(BackgroundColor2);
            _logo = new Texture(assetManager.LoadKey<Texture2D>("HintBanner"), hostScreen.SpriteBatch);
            // Runs before the states are built and before SetState, because both states read the
            // laid-out background and logo boxes.
            Layout();

            _stateRetrieving = new StateRetrieving(this);
            _statePresenting = new StatePresenting(this);

            // Re-raises state events with this view as sender so listeners never see the private
            // state objects.
            _statePresenting.HintBuyRequested += (sender, args) => HintBuyRequested?.Invoke(this, args);
            _statePresenting.CancelInvoked += (sender, args) => ExitInvoked?.Invoke(this, args);

            _stateRetrieving.CancelInvoked += (sender, args) => CancelRetrievalInvoked?.Invoke(this, EventArgs.Empty);

            // Starts in the retrieving state; SetItems later switches to presenting.
            _stateManager.SetState(_stateRetrieving);
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            _blackFade.Update(elapsedGameTime);
            _background2.Update(elapsedGameTime);
            _background1.Update(elapsedGameTime);
            _background.Update(elapsedGameTime);
            _logo.Update(elapsedGameTime);
            _stateManager.CurrentState.Update(elapsedGameTime);
        }

        /// <summary>
        /// Draws back to front: fade, the farthest page, the middle page, the front page, the logo,
        /// then the state's content on top.
        /// </summary>
        public void Draw(Color tint)
        {
            _blackFade.Draw(tint);
            _background2.Draw(tint);
            _background1.Draw(tint);
            _background.Draw(tint);
            _logo.Draw(tint);
            _stateManager.CurrentState.Draw(tint);
        }

        /// <summary>
        /// Builds the presenting grid from the items, then switches state, so the grid exists
        /// before the presenting state is first updated or drawn.
        /// </summary>
        public void SetItems(List<HintUnitData> items)
        {
            _statePresenting.Layout(items);
            _stateManager.SetState(_statePresenting);
        }
        #endregion
        #region Private Methods
        private void Layout()
        {
            // Page area is the screen width minus both side margins and 82% of the screen height,
            // centered on the screen.
            var backgroundBBox = new BoundingBox(new RectangleF(0, 0, BoundingBox.Width - 2 * SideMargin, BoundingBox.Height * 0.82f));
            backgroundBBox.Center = BoundingBox.Center;

            // Each page shrinks by 2% of the area width on both axes, which leaves room for the
            // two 1% offsets. For a 1000x800 area, pages are 980x780; the back page starts at
            // +20,+20 and ends exactly at 1000,800.
            _background.BoundingBox.Size = backgroundBBox.Size - new Vector2(backgroundBBox.Width * 0.02f);
            _background1.BoundingBox.Size = _background.BoundingBox.Size;
            _background2.BoundingBox.Size = _background.BoundingBox.Size;

            _background.BoundingBox.TopLeft = backgroundBBox.TopLeft;
            _background1.BoundingBox.TopLeft = _background.BoundingBox.TopLeft + new Vector2(backgroundBBox.Width * PageDisplacementRatio);
            _background2.BoundingBox.TopLeft = _background1.BoundingBox.TopLeft + new Vector2(backgroundBBox.Width * PageDisplacementRatio);

            // Fits the logo, keeping its aspect ratio, into a box 13.6% of the page width wide and
            // the full page height tall.
            _logo.BoundingBox.Size = LayoutHelper.ResizeRespectRatio(_logo.TextureSize, new Vector2(BadgeToTotalWidthRatio * _background.BoundingBox.Width, _background.BoundingBox.Height));
            _logo.BoundingBox.Right = _background.BoundingBox.Right - SideMargin * 2;
            // Raises the logo by 4% of its own height so it overhangs the page's top edge.
            _logo.BoundingBox.Top = _background.BoundingBox.Top - _logo.BoundingBox.Height * 0.04f;
        }

        public void HandleInput()
        {
            _stateManager.CurrentState.HandleInput();
        }

        private void OnRestorePurchases()
        {
            RestorePurchasesInvoked?.Invoke(this, EventArgs.Empty);
        }
        #endregion
        #region Private Classes

        /// <summary>
        /// Lists the hint packs in a one-column grid with thin separator rows and a cancel button
        /// at the bottom, plus the optional remove-ads notice and restore button. The _grid field
        /// stays null until Layout runs.
        /// </summary>
        private class StatePresenting : IHintsStoreViewState
        {
            private readonly HintStoreView _hintStoreView;
            private readonly BasicButton _cancelBtn;
            private BasicButton _restorePurchaseBtn;
            private Grid _grid;
            private readonly TextLabel _removeAdsNotice;
            private readonly TextLabel _btnText;

            public event EventHandler<HintBuyRequestEventArgs> HintBuyRequested;
            public event EventHandler CancelInvoked;

            public StatePresenting(HintStoreView hintStoreView)
            {
                _hintStoreView = hintStoreView;

                _cancelBtn = new BasicButton(
                    hintStoreView._inputManager,
                    new Texture(hintStoreView._assetManager.LoadKey<Texture2D>("Btn"), 
                    hintStoreView.Screen.SpriteBatch));

                _removeAdsNotice = new TextLabel(hintStoreView._assetManager.LoadKey<SpriteFont>("BoldFont"), _hintStoreView.Screen.SpriteBatch);
                _removeAdsNotice.Tint = Color.Red;
                _removeAdsNotice.Text = "Any purchase removes Ads!";
                _removeAdsNotice.BoundingBox.OriginNormalized = new Vector2(0.5f, 1f);
                _removeAdsNotice.SetShadow(Color.White, new Vector2(0f, Consts.Get<float>("DropShadow")));

                _btnText = new TextLabel(hintStoreView._assetManager.LoadKey<SpriteFont>("RegularFont"), hintStoreView.Screen.SpriteBatch);
                _btnText.BoundingBox.OriginNormalized = new Vector2(0.5f);
                _btnText.Text = "Cancel";
                _btnText.SetShadow(Color.White, new Vector2(0f, Consts.Get<float>("DropShadow")));
                _btnText.Tint = Consts.Get<Color>("LightBlack");

                var label = new TextLabel(hintStoreView._assetManager.LoadKey<SpriteFont>("RegularFont"), hintStoreView.Screen.SpriteBatch);
                label.BoundingBox.OriginNormalized = new Vector2(0.5f);
                label.Text = "restore purchases";
                label.Tint = Color.White;
                _restorePurchaseBtn = new BasicButton(_hintStoreView._inputManager, label);

                // Restore requests go straight to the view's RestorePurchasesInvoked event instead
                // of through an event on this state.
                _restorePurchaseBtn.InputDetector.Clicked += (sender, args) => _hintStoreView.OnRestorePurchases();

                _cancelBtn.InputDetector.Clicked += (sender, args) => CancelInvoked?.Invoke(this, EventArgs.Empty);
            }

            public void Update(TimeSpan elapsedGameTime)
            {
                // Only the grid is updated, since the cancel button and pack views are grid
                // elements.
                _grid.Update(elapsedGameTime);
            }

            public void Draw(Color tint)
            {
                if (_hintStoreView.RemoveAdsNoticeVisible)
                {
                    _removeAdsNotice.Draw(tint);
                }
                _grid.Draw(tint);
                if (_hintStoreView.RestorePurchasesVisible)
                {
                    _restorePurchaseBtn.Draw(tint);
                }
            }

            /// <summary>
            /// Restore-button input is handled only while the button is visible, matching Draw.
            /// </summary>
            public void HandleInput()
            {
                _grid.HandleInput();
                if (_hintStoreView.RestorePurchasesVisible)
                {
                    _restorePurchaseBtn.HandleInput();
                }
            }

            public void Activate(object obj)
            {
                
            }

            public void Deactivate()
            {
                
            }

            /// <summary>
            /// Rebuilds the grid from scratch on every call. Rows are 1 + 2 × item count: even rows
            /// are 2-unit separators, odd rows hold packs, and the last row, weighted 1.5, holds
            /// cancel. For 3 items: rows 0, 2, 4 are separators, rows 1, 3, 5 are packs, and row 6
            /// is cancel.
            /// </summary>
            public void Layout(List<HintUnitData> items)
            {
                // The grid is the page width minus both side margins and the page height minus the
                // logo height and two margins; its bottom sits on the page bottom, leaving the
                // logo strip free above.
                _grid = new Grid(1 + items.Count * 2, 1,
                    new Vector2(_hintStoreView._background.BoundingBox.Width - 2 * SideMargin, _hintStoreView._background.BoundingBox.Height - _hintStoreView._logo.BoundingBox.Height - 2 * SideMargin));

                _grid.SetRatio(GridAcess.Row, _grid.RowCount - 1, 1.5f);
                _grid.BoundingBox.CenterX = _hintStoreView._background.BoundingBox.CenterX;
                _grid.BoundingBox.Bottom = _hintStoreView._background.BoundingBox.Bottom;
                for (var i = 0; i < _grid.RowCount - 1; i++)
                {
                    if (i % 2 == 0)
                    {
                        _grid.SetFixed(GridAcess.Row, i, 2f);
                        _grid.AddElement(VisualHelper.Instance.GetTexture(LightBlack), new Int2(i, 0));
                    }
                }
                // Sorts a copy by ascending HintCount so the caller's list keeps its order; packs
                // are then taken from the front, smallest first, top to bottom.
                var sortedList = new List<HintUnitData>(items);

                sortedList = sortedList.OrderBy(item => item.HintCount).ToList();

                var columnId = 0;
                for (var itemId = 0; itemId < _grid.RowCount - 1; itemId++)
                {
                    if (itemId % 2 != 0)
                    {
                        if (sortedList.Count > 0)
                        {
                            var item = new HintUnitView(sortedList[0], _hintStoreView._inputManager, _hintStoreView._assetManager,
                                _hintStoreView.Screen.SpriteBatch);
                            // Each pack view takes the full size of its grid cell.
                            item.BoundingBox.Size = _grid.GetCellSize(itemId, 0);

                            // The hint icon grows from 0.65 for the first (smallest) pack to 1 for
                            // the last. columnId counts placed packs, not grid rows. For example,
                            // 3 packs give ratios 0.65, 0.825 and 1; a single pack gets 0.65.
                            item.SetHintIconSizeRatio(MathHelper.Lerp(.65f, 1, (float)columnId / Math.Max(1, items.Count - 1)));
                            _grid.AddElement(item, new Int2(itemId, 0), HorizentalAlign.Center, VerticalAlign.Center);
                            sortedList.RemoveAt(0);

                            // item is declared inside the loop body, so each handler captures its
                            // own pack view and reports that pack's data.
                            item.InputDetector.Clicked += (sender, args) =>
                            {
                                HintBuyRequested?.Invoke(this, new HintBuyRequestEventArgs(item.HintUnitData));
                            };
                            columnId++;
                        }
                    }
                }

                var cancelBtnBbox = _grid.GetCellSize(_grid.RowCount - 1, 0);
                // Narrows the available width to 60% before fitting. A 500x90 cell gives a 300x90
                // box, and the button texture is fitted into it with its aspect ratio kept.
                cancelBtnBbox.X = cancelBtnBbox.X * 0.6f;

                _cancelBtn.BoundingBox.Size = LayoutHelper.FitIntoRespectRatio((_cancelBtn.Background as Texture).TextureSize, cancelBtnBbox);
                _cancelBtn.SetIcon(_btnText, Consts.Get<float>("BtnTextScale"));
                _grid.AddElement(_cancelBtn, new Int2(_grid.RowCount - 1, 0), HorizentalAlign.Center, VerticalAlign.Center);

                // The notice fills 75% of the gap between the page's left edge and the logo, and
                // is as tall as the space from the page top to the logo bottom.
                _removeAdsNotice.BoundingBox.Size = new Vector2((_hintStoreView._logo.BoundingBox.Left - _hintStoreView._background.BoundingBox.Left) * 0.75f,
                    _hintStoreView._logo.BoundingBox.Bottom - _hintStoreView._background.BoundingBox.Top);

                _removeAdsNotice.BoundingBox.TopLeft = _hintStoreView._background.BoundingBox.TopLeft;
                // Overrides the X set by TopLeft so the notice is centered in that gap; its Y
                // stays from TopLeft.
                _removeAdsNotice.BoundingBox.CenterX = _hintStoreView._background.BoundingBox.Left +
                                                       (_hintStoreView._logo.BoundingBox.Left - _hintStoreView._background.BoundingBox.Left) * 0.5f;

                // Sits in the strip between the farthest page's bottom and the screen bottom. It
                // is half that strip's height, 6 units above the screen edge, centered under
                // cancel and 90% of cancel's width.
                _restorePurchaseBtn.BoundingBox.Width = _cancelBtn.BoundingBox.Width * 0.9f;
                _restorePurchaseBtn.BoundingBox.Height = (_hintStoreView.BoundingBox.Bottom - _hintStoreView._background2.BoundingBox.Bottom) * 0.5f;
                _restorePurchaseBtn.BoundingBox.Bottom = _hintStoreView.BoundingBox.Bottom - 6;
                _restorePurchaseBtn.BoundingBox.CenterX = _cancelBtn.BoundingBox.CenterX;

                // The touch area is the strip's full height and 1.5 times the button's width,
                // which makes the small button easier to hit.
                var customArea = new BoundingBox();
                customArea.Width = _restorePurchaseBtn.BoundingBox.Width * 1.5f;
                customArea.Height = (_hintStoreView.BoundingBox.Bottom - _hintStoreView._background2.BoundingBox.Bottom);
                customArea.Bottom = _hintStoreView.BoundingBox.Bottom;
                customArea.CenterX = _restorePurchaseBtn.BoundingBox.CenterX;

                _restorePurchaseBtn.SetCustomInputArea(customArea.Rectangle);
            }
        }

        /// <summary>
        /// Shows "Retrieving Store", a loading wheel and a text-only cancel button while the store
        /// loads. Its Layout runs from Activate.
        /// </summary>
        private class StateRetrieving : IHintsStoreViewState
        {
            private readonly BasicButton _cancelBtn;
            private readonly TextLabel _retrievingLabel;
            private readonly HintStoreView _hintStoreView;
            private readonly LoadingWheel _loadingWheel;
            private readonly TextLabel _cancelLabel;

            public event EventHandler CancelInvoked;

            public StateRetrieving(HintStoreView hintStoreView)
            {
                _hintStoreView = hintStoreView;

                _retrievingLabel = new TextLabel(hintStoreView._assetManager.LoadKey<SpriteFont>("RegularFont"), hintStoreView.Screen.SpriteBatch);
                _retrievingLabel.BoundingBox.OriginNormalized = new Vector2(0.5f);
                _retrievingLabel.Text = "Retrieving Store";
                _retrievingLabel.Tint = Consts.Get<Color>("LightBlack");

                _loadingWheel = new LoadingWheel(hintStoreView._assetManager.LoadKey<Texture2D>("LoadingWheel"), _hintStoreView.Screen.SpriteBatch);

                _cancelLabel = new TextLabel(hintStoreView._assetManager.LoadKey<SpriteFont>("RegularFont"), hintStoreView.Screen.SpriteBatch);
                _cancelLabel.BoundingBox.OriginNormalized = new Vector2(0.5f);
                _cancelLabel.Text = "cancel";
                _cancelLabel.Tint = Consts.Get<Color>("LightBlack");

                _cancelBtn = new BasicButton(_hintStoreView._inputManager, _cancelLabel);
                _cancelBtn.InputDetector.Clicked += (sender, args) => CancelInvoked?.Invoke(this, EventArgs.Empty);
            }

            public void Update(TimeSpan elapsedGameTime)
            {
                _retrievingLabel.Update(elapsedGameTime);
                _loadingWheel.Update(elapsedGameTime);
                // Unlike the presenting state, the cancel button is not in a grid, so it is
                // updated here directly.
                _cancelBtn.Update(elapsedGameTime);
            }

            public void Draw(Color tint)
            {
                _retrievingLabel.Draw(tint);
                _loadingWheel.Draw(tint);
                _cancelBtn.Draw(tint);
            }

            public void HandleInput()
            {
                _cancelBtn.HandleInput();
            }

            public void Activate(object obj)
            {
                Layout();
            }

            public void Deactivate()
            {
                
            }

            private void Layout()
            {
                // Fits the label within half the front page's size, shrinks it to its text, then
                // centers it on the page.
                _retrievingLabel.BoundingBox.Size = _hintStoreView._background.BoundingBox.Size * 0.5f;
                _retrievingLabel.FitToContents();
                _retrievingLabel.BoundingBox.Center = _hintStoreView._background.BoundingBox.Center;

                // A square wheel a quarter of the label's width, with its top one label height
                // below the label's bottom.
                _loadingWheel.BoundingBox.Size = new Vector2(_retrievingLabel.BoundingBox.Width * 0.25f);
                _loadingWheel.BoundingBox.Center = _retrievingLabel.BoundingBox.Center;
                _loadingWheel.BoundingBox.Top = _retrievingLabel.BoundingBox.Bottom + _retrievingLabel.BoundingBox.Height;

                _cancelBtn.BoundingBox.Width = _retrievingLabel.BoundingBox.Width;
                _cancelBtn.BoundingBox.Height = _cancelBtn.BoundingBox.Width / 2f;
                // Copies the label's scale so the cancel text matches the "Retrieving Store" text
                // size.
                _cancelLabel.SpriteScale = _retrievingLabel.SpriteScale;
                _cancelBtn.BoundingBox.CenterX = _hintStoreView._background.BoundingBox.CenterX;
                // Centers cancel vertically in the space between the wheel's bottom and the page's
                // bottom.
                _cancelBtn.BoundingBox.CenterY = _loadingWheel.BoundingBox.Bottom + (_hintStoreView._background.BoundingBox.Bottom - _loadingWheel.BoundingBox.Bottom) / 2f;
            }
        }
        #endregion
    }
}
