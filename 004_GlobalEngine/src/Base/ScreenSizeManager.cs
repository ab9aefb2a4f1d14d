namespace GlobalEngine.Base
{
    /// <summary>
    /// The area the screens fill.
    /// </summary>
    public class ScreenSizeManager
    {
        public RectangleF ScreenSize { get; private set; }

        public ScreenSizeManager(RectangleF screenArea)
        {
            ScreenSize = screenArea;
        }
    }
}
