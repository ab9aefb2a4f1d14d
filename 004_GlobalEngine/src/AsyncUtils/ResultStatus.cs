/*
 * Outcome reported by AsyncAction; Cancelled takes precedence over Error.
 */
namespace GlobalEngine.AsyncUtils
{
    public enum ResultStatus
    {
        Ok,
        Cancelled,
        Error
    }
}
