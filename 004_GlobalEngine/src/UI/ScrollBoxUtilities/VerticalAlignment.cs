/*
 * Three vertical placements: Top, Center or Bottom.
 */
namespace GlobalEngine.UI.ScrollBoxUtilities
{
    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom
    }
}
