/*
 * Event data that holds one DialogResult value, set by the constructor and read-only afterwards
 * through the property's private setter.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GlobalEngine.MsgBoxUtils {
    public class MessageBoxEventArgs : EventArgs {
        public DialogResult DialogResult { get; private set; }

        public MessageBoxEventArgs(DialogResult dialogResult) {
            DialogResult = dialogResult;
        }
    }
}
