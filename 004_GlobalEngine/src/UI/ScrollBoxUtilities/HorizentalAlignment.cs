/*
 * Three horizontal placements: Left, Center or Right.
 */
namespace GlobalEngine.UI.ScrollBoxUtilities
{
    public enum HorizentalAlignment
    {
        Left,
        Center,
        Right
    }
}
