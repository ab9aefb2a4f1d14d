/*
 * Four states: Idle, Dragging, Decelerating and ElasticPosReturn.
 */
namespace GlobalEngine.UI.ScrollBoxUtilities
{
    public enum ScrollBoxState
    {
        Idle,
        Dragging,
        Decelerating,
        ElasticPosReturn
    }
}
