// Stand-in for the UI thread's Looper: work posted to the game thread runs there between frames.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Host
{
    public class UiSynchronizationContext : SynchronizationContext
    {
        private readonly Queue<Action> _posted = new Queue<Action>();
        private readonly int _threadId = Environment.CurrentManagedThreadId;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_posted) _posted.Enqueue(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Environment.CurrentManagedThreadId == _threadId)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        /// <summary>
        /// Runs what was posted so far, on the game thread.
        /// </summary>
        public void RunPosted()
        {
            while (true)
            {
                Action next;
                lock (_posted)
                {
                    if (_posted.Count == 0) return;
                    next = _posted.Dequeue();
                }
                next();
            }
        }
    }
}
