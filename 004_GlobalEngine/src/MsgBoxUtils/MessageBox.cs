using System;
using GlobalEngine.Base;
using Microsoft.Xna.Framework.Graphics;

namespace GlobalEngine.MsgBoxUtils {
    /// <summary>
    /// Shows a message over the current screens and hands back the message screen, whose Closing
    /// event tells which button closed it.
    /// </summary>
    public static class MessageBox {
        private static Engine _engine;
        private static Func<object, MessageScreen> _msgScreenFactory;

        public static SpriteFont Font { get; private set; }

        public static void Initialize(SpriteFont font, Engine engine) {
            Font = font;
            _engine = engine;
        }

        /// <summary>
        /// The factory gets a MessageBoxParams and builds the screen that shows it.
        /// </summary>
        public static void SetMsgScreenFactory(Func<object, MessageScreen> msgScreenFactory) {
            _msgScreenFactory = msgScreenFactory;
        }

        public static MessageScreen Show(string text) {
            return Show(text, MessageBoxButtons.Ok);
        }

        public static MessageScreen Show(string text, MessageBoxButtons buttons) {
            return Show(text, buttons, false);
        }

        /// <summary>
        /// With showBackBtn the box also has a back button of its own, which closes it with
        /// DialogResult.None, as the Back key does.
        /// </summary>
        public static MessageScreen Show(string text, MessageBoxButtons buttons, bool showBackBtn) {
            if (_engine == null)
                throw new InvalidOperationException("MessageBox.Initialize must be called first");

            var msgParams = new MessageBoxParams(text, buttons, showBackBtn);
            var screen = _msgScreenFactory != null ? _msgScreenFactory(msgParams) : new MessageScreen(_engine, msgParams);
            _engine.ScreenManager.AddScreen(screen);
            return screen;
        }
    }
}
