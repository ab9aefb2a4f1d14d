/*
 * Tells SetRatio and SetFixed whether they act on a row or a column of a Grid.
 */
namespace GlobalEngine.UI
{
    public enum GridAcess
    {
        Row,
        Column
    }
}
