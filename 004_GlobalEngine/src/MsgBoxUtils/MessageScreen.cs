/*
 * Builds a whole message popup in its constructor: a dark overlay over the full screen, a white
 * panel centred at 85% of the screen's width and 30% of its height, the message text in the upper
 * part of the panel, and a row of result buttons below it. Draw and HandleInput then walk these
 * parts, and include the back button only when it was asked for. Every way of closing goes through
 * Close, which plays the click sound, raises Closing with the result and then calls Exit, and it
 * does so only once.
 */
using System;
using System.Collections.Generic;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using GlobalEngine.ScreenUtils;
using GlobalEngine.UI;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Texture = GlobalEngine.Visual.Texture;

namespace GlobalEngine.MsgBoxUtils {
    /// <summary>
    /// A popup panel with the message and its buttons over a darkened screen. A button, or the
    /// back button, raises Closing with its result and takes the box off the stack.
    /// </summary>
    public class MessageScreen : Screen {
        private static readonly Color TextColor = new Color(64, 64, 64);

        private readonly Texture _overlay;
        private readonly Texture _panel;
        private readonly TextBox _text;
        private readonly List<BasicButton> _buttons = new List<BasicButton>();
        private readonly BasicButton _backBtn;
        private readonly bool _showBackBtn;
        private SoundEffect _click;
        private bool _closed;

        public event EventHandler<MessageBoxEventArgs> Closing;

        public MessageScreen(Engine engine, object obj)
            : base(engine, obj) {
            IsPopup = true;
            TransitionOnTime = TransitionOffTime = TimeSpan.FromMilliseconds(150);
            // Any argument that is not a MessageBoxParams is turned into its string and shown with
            // a single OK button and no back button.
            var msgParams = obj as MessageBoxParams ?? new MessageBoxParams(Convert.ToString(obj), MessageBoxButtons.Ok, false);
            _showBackBtn = msgParams.ShowBackBtn;

            // The screen's own box is taken as the display area; the overlay covers it and the
            // panel is sized against it.
            var screen = BoundingBox.Rectangle;
            _overlay = VisualHelper.Instance.GetTexture(Color.Black * 0.6f);
            _overlay.BoundingBox.Rectangle = screen;
            _panel = VisualHelper.Instance.GetTexture(Color.White);
            _panel.BoundingBox.Size = new Vector2(screen.Width * 0.85f, screen.Height * 0.3f);
            _panel.BoundingBox.Center = screen.Center;
            var panel = _panel.BoundingBox.Rectangle;
            // The margin scales with the panel. For a 480x800 screen the panel is 408x240 and the
            // margin is 20.4.
            var margin = panel.Width * 0.05f;

            // The text sits in the upper 55% of the panel, inset one margin at the sides and two
            // at the top and bottom. For the 408x240 panel that gives an area 367.2 wide and 91.2
            // high.
            _text = new TextBox(MessageBox.Font, SpriteBatch,
                new RectangleF(panel.X + margin, panel.Y + margin * 2, panel.Width - margin * 2, panel.Height * 0.55f - margin * 2)) {
                Text = msgParams.Text,
                Tint = TextColor
            };
            _text.BoundingBox.OriginNormalized = new Vector2(0.5f);

            // YesNo gives Yes then No, and OKCancel gives OK then Cancel. Any other value, Ok
            // included, gives a single OK button.
            var results = msgParams.Buttons == MessageBoxButtons.YesNo ? new[] { DialogResult.Yes, DialogResult.No }
                        : msgParams.Buttons == MessageBoxButtons.OKCancel ? new[] { DialogResult.OK, DialogResult.Cancel }
                        : new[] { DialogResult.OK };
            // The grid has one row and one column per result, across the lower 40% of the panel
            // less one bottom margin. For the 408x240 panel the row starts 144 below the panel top
            // and is 367.2 wide and 75.6 high, so two buttons get 183.6 each before their padding
            // of half a margin on every side.
            var row = new Grid(1, results.Length, new RectangleF(panel.X + margin, panel.Y + panel.Height * 0.6f, panel.Width - margin * 2, panel.Height * 0.4f - margin));
            for (var i = 0; i < results.Length; i++) {
                // Copying the result into a variable declared inside the loop gives each click
                // handler its own value; the handlers would otherwise all share the loop counter.
                var result = results[i];
                // The caption is the enum name itself, so the buttons read OK, Cancel, Yes or No.
                var button = MakeButton(result.ToString(), new Color(230, 231, 232));
                button.InputDetector.Clicked += (sender, args) => Close(result);
                row.AddElement(button, new Int2(0, i), HorizentalAlign.Stretch, VerticalAlign.Stretch, new Vector2(margin / 2));
                _buttons.Add(button);
            }
            // The grid is used only to place the buttons. Clear detaches them from it, and they
            // keep the boxes they were given.
            row.Clear();

            _backBtn = MakeButton("<", Color.White);
            // The back button is a square three margins wide at the panel's top-left corner (61.2
            // for the 408-wide panel). It is always built, but it is drawn and takes input only
            // when ShowBackBtn was set.
            _backBtn.BoundingBox.Rectangle = new RectangleF(panel.X, panel.Y, margin * 3, margin * 3);
            _backBtn.InputDetector.Clicked += (sender, args) => HandleBackBtnPress();
        }

        public override void Draw(Color tint) {
            // Fades every part together while the screen transitions; at a TransitionPosition of 1
            // the tint is multiplied down to zero.
            tint *= 1 - TransitionPosition;
            SpriteBatchManager.Begin();
            _overlay.Draw(tint);
            _panel.Draw(tint);
            _text.Draw(tint);
            foreach (var button in _buttons)
                button.Draw(tint);
            if (_showBackBtn)
                _backBtn.Draw(tint);
            SpriteBatchManager.End();
        }

        public override void HandleInput() {
            foreach (var button in _buttons)
                button.HandleInput();
            if (_showBackBtn)
                _backBtn.HandleInput();
        }

        /// <summary>
        /// Lets a subclass supply the sound that Close plays.
        /// </summary>
        protected void SetClickSound(SoundEffect click) {
            _click = click;
        }

        /// <summary>
        /// Closes the box as its back button does, with DialogResult.None.
        /// </summary>
        protected void HandleBackBtnPress() {
            Close(DialogResult.None);
        }

        /// <summary>
        /// Each button is a solid-colour texture from VisualHelper with a centred caption in the
        /// shared message font and text colour.
        /// </summary>
        private BasicButton MakeButton(string caption, Color background) {
            var label = new TextLabel(MessageBox.Font, SpriteBatch) { Text = caption, Tint = TextColor };
            label.BoundingBox.OriginNormalized = new Vector2(0.5f);
            return new BasicButton(Engine.InputManager, VisualHelper.Instance.GetTexture(background), label, 0.6f);
        }

        private void Close(DialogResult result) {
            // A box closes once, however many taps or Back presses reach it while it animates out.
            if (_closed)
                return;
            _closed = true;

            // The handlers of Closing get the result before Exit is called on the screen.
            SoundManager.Instance.PlayEffect(_click);
            if (Closing != null)
                Closing(this, new MessageBoxEventArgs(result));
            Exit(true, true);
        }
    }
}
