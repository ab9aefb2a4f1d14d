using System;
using System.Threading;
using System.Threading.Tasks;

namespace GlobalEngine.AsyncUtils
{
    /// <summary>
    /// Runs an action off the game thread. Completed is raised on the thread that called Begin,
    /// through its SynchronizationContext (the game thread's), with Ok, Error, or Cancelled when
    /// Cancel came first.
    /// </summary>
    public class AsyncAction
    {
        private readonly Action _action;
        private volatile bool _cancelled;

        public event EventHandler<MethodCompletedEventArgs> Completed;

        public AsyncAction(Action action)
        {
            _action = action;
        }

        public void Begin(object state)
        {
            _cancelled = false;
            var context = SynchronizationContext.Current;
            Task.Run(() =>
            {
                var status = ResultStatus.Ok;
                try
                {
                    _action();
                }
                catch (Exception)
                {
                    status = ResultStatus.Error;
                }

                var args = new MethodCompletedEventArgs(_cancelled ? ResultStatus.Cancelled : status);
                if (context != null)
                    context.Post(_ => RaiseCompleted(args), null);
                else
                    RaiseCompleted(args);
            });
        }

        public void Cancel()
        {
            _cancelled = true;
        }

        private void RaiseCompleted(MethodCompletedEventArgs args)
        {
            if (Completed != null) Completed(this, args);
        }
    }
}
