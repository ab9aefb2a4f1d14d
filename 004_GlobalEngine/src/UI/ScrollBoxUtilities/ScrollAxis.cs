namespace GlobalEngine.UI.ScrollBoxUtilities
{
    /// <summary>
    /// The directions a ScrollBox moves its content in.
    /// </summary>
    public enum ScrollAxis
    {
        X,
        Y,
        XY
    }
}
