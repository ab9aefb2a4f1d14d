/*
 * Lays out three text buttons in the cells of a grid: sound in (0,0), then a button shared by
 * store and reset, then freebies. Changes to the grid's size and each visibility setter call
 * Layout. Layout clears the grid and adds only the buttons that should show, and ends by giving
 * the visible labels one shared sprite scale, kept in TextScale. The shared button has a single
 * click handler that raises ResetClicked or StoreClicked, depending on ResetVisible at the moment
 * of the click. Update, Draw and HandleInput only forward to the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using GlobalEngine.TouchInput;
using GlobalEngine.UI;
using GlobalEngine.Visual;
using GlobalEngine.VarStorageUtils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace FourWordsLibrary.Utils
{
    public class ControlPanel : IComponentInputHandler
    {
        private Grid _grid;
        private BasicButton _soundBtn;
        private BasicButton _storeOrResetBtn;
        private BasicButton _freebiesBtn;

        private TextLabel _soundLabel;
        private TextLabel _storeOrResetLabel;
        private TextLabel _freebiesLabel;

        private bool _resetVisible;
        private bool _storeVisible;
        private bool _freebiesVisible;

        public BoundingBox BoundingBox
        {
            get
            {
                return _grid.BoundingBox;
            }
        }

        /// <summary>
        /// This property can only be set, so callers keep track of the sound state themselves.
        /// </summary>
        public bool SoundOn
        {
            set
            {
                // The sprite scale is saved before the text changes and assigned back afterwards,
                // so the new text keeps the size that Layout shared across the labels.
                Vector2 localScale = _soundLabel.SpriteScale;
                _soundLabel.Text = value ? "sound on" : "sound off";
                _soundLabel.SpriteScale = localScale;
            }
        }

        public bool ResetVisible
        {
            get
            {
                return _resetVisible;
            }
            set
            {
                _resetVisible = value;
                // Any visibility change rebuilds the whole grid.
                Layout();
            }
        }

        public bool StoreVisible
        {
            get
            {
                return _storeVisible;
            }
            set
            {
                _storeVisible = value;
                Layout();
            }
        }

        public bool FreebiesVisible
        {
            get
            {
                return _freebiesVisible;
            }
            set
            {
                _freebiesVisible = value;
                Layout();
            }
        }

        public Color Tint
        {
            get
            {
                // The getter reads only the sound label's tint. The setter keeps all three labels
                // equal, so that value stands for the group.
                return _soundLabel.Tint;
            }
            set
            {
                _soundLabel.Tint = value;
                _storeOrResetLabel.Tint = value;
                _freebiesLabel.Tint = value;
            }
        }

        /// <summary>
        /// The shared sprite scale of the visible labels, worked out again at the end of each
        /// Layout.
        /// </summary>
        public Vector2 TextScale { get; private set; } 

        public event EventHandler SoundToggled;

        public event EventHandler ResetClicked;
        public event EventHandler StoreClicked;
        public event EventHandler FreebiesClicked;

        public ControlPanel(AssetManager assetManager, InputManager inputManager, SpriteBatch spriteBatch)
        {
            _grid = new Grid(1, 3);

            _soundLabel = new TextLabel(assetManager.LoadKey<SpriteFont>("RegularFont"), spriteBatch);
            // The bottom-left origin matches the Left/Bottom placement of the first cell.
            _soundLabel.BoundingBox.OriginNormalized = new Vector2(0, 1);
            _soundLabel.Text = "sound on";
            _soundBtn = new BasicButton(inputManager, _soundLabel);

            _storeOrResetLabel = new TextLabel(assetManager.LoadKey<SpriteFont>("RegularFont"), spriteBatch);
            _storeOrResetLabel.BoundingBox.OriginNormalized = new Vector2(0.5f);
            _storeOrResetBtn = new BasicButton(inputManager, _storeOrResetLabel);

            _freebiesLabel = new TextLabel(assetManager.LoadKey<SpriteFont>("RegularFont"), spriteBatch);
            _freebiesLabel.BoundingBox.OriginNormalized = new Vector2(0.5f);
            _freebiesLabel.Text = "freebies";
            _freebiesBtn = new BasicButton(inputManager, _freebiesLabel);

            _soundBtn.InputDetector.Clicked += (sender, args) =>
            {
                if (SoundToggled != null)
                {
                    SoundToggled(this, args);
                }
            };

            _storeOrResetBtn.InputDetector.Clicked += (sender, args) =>
            {
                // ResetVisible is checked at click time, so when both flags are set the button
                // acts as reset. This matches the "reset" text that Layout gives it.
                if (ResetVisible)
                {
                    if (ResetClicked != null)
                    {
                        ResetClicked(this, args);
                    }
                }
                else
                {
                    if (StoreClicked != null)
                    {
                        StoreClicked(this, args);
                    }
                }
            };

            _freebiesBtn.InputDetector.Clicked += (sender, args) =>
            {
                if (FreebiesClicked != null)
                {
                    FreebiesClicked(this, args);
                }
            };

            // The handler is attached last, after every field that Layout uses exists. BoundingBox
            // here is the grid's box.
            BoundingBox.SizeChanged += (sender, args) => Layout();
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            _grid.Update(elapsedGameTime);
        }

        public void Draw(Color tint)
        {
            _grid.Draw(tint);
        }

        public void HandleInput()
        {
            _grid.HandleInput();
        }

        private void Layout()
        {
            // The configured margin is doubled and used as padding in every cell.
            float margin = Consts.Get<float>("Margin") * 2;
            // Clearing first lets the same buttons go into new cells without being added twice.
            _grid.Clear();
            _grid.AddElement(_soundBtn, Int2.Zero, HorizentalAlign.Left, VerticalAlign.Bottom, new Vector2(margin));

            _storeOrResetLabel.Text = ResetVisible ? "reset" : "store";
            // With freebies and store/reset both visible, store/reset takes cell (0,1) and
            // freebies takes (0,2). With store/reset alone, it moves to the last cell (0,2). With
            // freebies alone, the middle cell stays empty.
            if (FreebiesVisible && (StoreVisible || ResetVisible))
            {
                _storeOrResetLabel.BoundingBox.OriginNormalized = new Vector2(0.5f, 1);
                _grid.AddElement(_storeOrResetBtn, new Int2(0, 1), HorizentalAlign.Left, VerticalAlign.Bottom, new Vector2(margin));
            }
            else if (StoreVisible || ResetVisible)
            {
                // The origin moves to the bottom-right corner because the label now sits in the
                // right-most cell.
                _storeOrResetLabel.BoundingBox.OriginNormalized = new Vector2(1);
                _grid.AddElement(_storeOrResetBtn, new Int2(0, 2), HorizentalAlign.Left, VerticalAlign.Bottom, new Vector2(margin));
            }
            if (FreebiesVisible)
            {
                _freebiesLabel.BoundingBox.OriginNormalized = new Vector2(1);
                _grid.AddElement(_freebiesBtn, new Int2(0, 2), HorizentalAlign.Left, VerticalAlign.Bottom, new Vector2(margin));
            }
            // The sound label always shows, so it is always part of the shared scale.
            List<TextLabel> labels = new List<TextLabel>() { _soundLabel };
            if (ResetVisible || StoreVisible) labels.Add(_storeOrResetLabel);
            if (FreebiesVisible) labels.Add(_freebiesLabel);
            TextScale = TextHelper.UnifySpriteScale(labels.ToArray());
        }
    }
}
