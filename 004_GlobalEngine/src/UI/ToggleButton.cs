/*
 * Checkbox-style button. The background fills the button's area, a square tick box sits in a left
 * strip of TickBoxSizeRatio of the width, and text fills the rest. The tick is drawn only while
 * toggled. Clicks reported by InputDetector flip IsToggled, which raises Toggled only on an actual
 * change. SetupContents lays the parts out in the constructor, and again on the next Update after
 * the size or a margin changes, through the _setupContents flag. While pressed, TintPressed is
 * mixed into the draw tint.
 */
using System;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GlobalEngine.Visual;
using GlobalEngine.TouchInput;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace GlobalEngine.UI
{
    public class ToggleButton : ITouchElement
    {
        public event EventHandler Toggled;

        public InputDetector InputDetector { get; private set; }

        public BoundingBox BoundingBox
        {
            // The button's box is the background's box, so resizing the button resizes the
            // background.
            get { return _background.BoundingBox; }
        }

        private readonly TextBox _textBox;
        private readonly IComponent _tick;
        private readonly IComponent _background;
        private readonly IComponent _tickBox;
        private bool _isToggled;
        private float _tickBoxMargin;
        private float _tickMargin;
        private bool _setupContents;
        public Color TintPressed = Color.Gray;

        public ToggleButton(RectangleF area, IComponent background, IComponent tickBox, IComponent tick, SpriteFont textFont, SpriteBatch spriteBatch, InputManager inputManager)
        {
            _background = background;
            _background.BoundingBox.Rectangle = area;
            _tickBox = tickBox;
            _tick = tick;
            _textBox = new TextBox(textFont, spriteBatch, BoundingBox.Rectangle);
            _textBox.BoundingBox.OriginNormalized = new Vector2(0.5f);

            // Must be set before SetupContents, which reads it for both the tick box size and the
            // text area.
            TickBoxSizeRatio = 0.2f; // init val
            SetupContents();
            // A resize only raises the flag; the actual relayout waits for the next Update.
            BoundingBox.SizeChanged += (sender, args) => _setupContents = true;
            InputDetector = new InputDetector(this, inputManager);
            // Each click goes through the IsToggled setter, so Toggled fires for every click.
            InputDetector.Clicked += (sender, args) => IsToggled = !IsToggled;
        }

        public bool IsToggled
        {
            get { return _isToggled; }
            set
            {
                // Assigning the current value raises no Toggled event.
                if (_isToggled != value)
                {
                    _isToggled = value;
                    var handler = Toggled;
                    if (handler != null) handler(this, EventArgs.Empty);
                }
            }
        }

        public float TickBoxMargin
        {
            get { return _tickBoxMargin; }
            set
            {
                _tickBoxMargin = value;
                _setupContents = true;
            }
        }
        public float TickMargin
        {
            get { return _tickMargin; }
            set
            {
                _tickMargin = value;
                _setupContents = true;
            }
        }
        public float TickBoxSizeRatio { get; set; }

        public string Text
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            if (_setupContents)
            {
                // The flag is cleared before the relayout.
                _setupContents = false;
                SetupContents();
            }

            _background.Update(elapsedGameTime);
            _textBox.Update(elapsedGameTime);
            _tickBox.Update(elapsedGameTime);
            _tick.Update(elapsedGameTime);
        }

        public void Draw(Color tint)
        {
            // The caller's tint is mixed with TintPressed only while the detector reports a press.
            if (InputDetector.IsPressed)
                tint = TintMixer.Mix(TintPressed, tint, TintMixMode.Smart);

            _background.Draw(tint);
            _textBox.Draw(tint);
            _tickBox.Draw(tint);
            // The empty box is always drawn; the tick is drawn over it only when toggled.
            if (IsToggled)
                _tick.Draw(tint);
        }

        public void HandleInput()
        {
            InputDetector.HandleInput();
        }

        private void SetupContents()
        {
            // Worked example: Width 200, Height 30, ratio 0.2 and margin 2 give min(40, 30) = 30,
            // then 30 - 4 = 26. The value is clamped at 0 so large margins never yield a negative
            // size.
            var w = Math.Min(BoundingBox.Width*TickBoxSizeRatio, BoundingBox.Height);
            w -= 2 * TickBoxMargin;
            w = Math.Max(0, w);

            _tickBox.BoundingBox.Size = new Vector2(w);

            // Left strip of ratio times width (40 in the example) at full height; the square box
            // is centered inside it.
            var tickBoxArea = new BoundingBox(new RectangleF(BoundingBox.Left, BoundingBox.Top,
                                                             TickBoxSizeRatio*BoundingBox.Width, BoundingBox.Height));
            _tickBox.BoundingBox.Center = tickBoxArea.Center;
            // The tick is TickMargin smaller in each dimension than the box (26 - m) and shares
            // its center.
            _tick.BoundingBox.Size = _tickBox.BoundingBox.Size - new Vector2(TickMargin);
            _tick.BoundingBox.Center = _tickBox.BoundingBox.Center;

            _tickBox.BoundingBox.SetParent(this, new ParentSyncType[1]);
            _tick.BoundingBox.SetParent(this, new ParentSyncType[1]);

            // The text takes the width left after the strip and one margin, 200 - 40 - 2 = 158 in
            // the example. Its right edge is then reduced by half the margin.
            var textArea =
                new BoundingBox(new RectangleF(tickBoxArea.Right, tickBoxArea.Top,
                                               BoundingBox.Width - tickBoxArea.Width - TickBoxMargin,
                                               BoundingBox.Height));

            _textBox.BoundingBox.Size = textArea.Size;
            _textBox.BoundingBox.Center = textArea.Center;
            _textBox.BoundingBox.Right -= TickBoxMargin/2;
            _textBox.BoundingBox.SetParent(this, new ParentSyncType[1]);
        }
    }
}
