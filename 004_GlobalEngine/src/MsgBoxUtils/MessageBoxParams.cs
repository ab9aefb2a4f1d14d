/*
 * Carries the text, the button set and the back-button flag from MessageBox.Show to the screen
 * that shows them; the private setters keep all three fixed once built.
 */
namespace GlobalEngine.MsgBoxUtils {
    /// <summary>
    /// What MessageBox.Show hands the message screen factory.
    /// </summary>
    public class MessageBoxParams {
        public string Text { get; private set; }
        public MessageBoxButtons Buttons { get; private set; }
        public bool ShowBackBtn { get; private set; }

        public MessageBoxParams(string text, MessageBoxButtons buttons, bool showBackBtn) {
            Text = text;
            Buttons = buttons;
            ShowBackBtn = showBackBtn;
        }
    }
}
