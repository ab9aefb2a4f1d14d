/*
 * Lists the button sets a message box can offer; MessageScreen turns each set into its
 * DialogResult buttons.
 */
namespace GlobalEngine.MsgBoxUtils {
    public enum MessageBoxButtons {
        Ok,
        OKCancel,
        YesNo
    }
}
