namespace GlobalEngine.UI
{
    /// <summary>
    /// Where an element sits across its grid cell; Stretch fills the cell's width.
    /// </summary>
    public enum HorizentalAlign
    {
        Left,
        Center,
        Right,
        Stretch
    }
}
