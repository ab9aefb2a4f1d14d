/*
 * Carries the ResultStatus reported by AsyncAction's Completed event; it is set once, in the
 * constructor.
 */
using System;

namespace GlobalEngine.AsyncUtils
{
    public class MethodCompletedEventArgs : EventArgs
    {
        public ResultStatus Status { get; private set; }

        public MethodCompletedEventArgs(ResultStatus status)
        {
            Status = status;
        }
    }
}
