namespace GlobalEngine.MsgBoxUtils {
    /// <summary>
    /// The button a message box was closed with; Back closes it with None.
    /// </summary>
    public enum DialogResult {
        None,
        OK,
        Cancel,
        Yes,
        No
    }
}
