using System.Collections.Generic;

namespace GlobalEngine.MsgBoxUtils {
    /// <summary>
    /// Messages kept to be shown later, in the order they came.
    /// </summary>
    public class MsgCache {
        private static readonly MsgCache _instance = new MsgCache();
        private readonly Queue<string> _messages = new Queue<string>();

        public static MsgCache Instance {
            get { return _instance; }
        }

        public int Count {
            get { lock (_messages) return _messages.Count; }
        }

        public void AddMsg(string msg) {
            lock (_messages) _messages.Enqueue(msg);
        }

        /// <summary>
        /// Shows the oldest message in a message box, if there is one.
        /// </summary>
        public void ShowNextMsg() {
            string msg;
            lock (_messages) {
                if (_messages.Count == 0) return;
                msg = _messages.Dequeue();
            }
            MessageBox.Show(msg, MessageBoxButtons.Ok);
        }

        public void ShowAllMsgs() {
            while (Count > 0)
                ShowNextMsg();
        }
    }
}
