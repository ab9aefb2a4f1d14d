using System;

namespace GlobalEngine.AsyncUtils
{
    public class MethodCompletedEventArgs : EventArgs
    {
        public ResultStatus Status { get; private set; }
        public object State { get; private set; }
        public Exception Error { get; private set; }

        public MethodCompletedEventArgs(ResultStatus status, object state, Exception error)
        {
            Status = status;
            State = state;
            Error = error;
        }
    }
}
