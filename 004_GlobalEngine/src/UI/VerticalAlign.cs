namespace GlobalEngine.UI
{
    /// <summary>
    /// Where an element sits down its grid cell; Stretch fills the cell's height.
    /// </summary>
    public enum VerticalAlign
    {
        Top,
        Center,
        Bottom,
        Stretch
    }
}
