namespace GlobalEngine.Base
{
    /// <summary>
    /// Holds the current state. SetState deactivates the old state, makes the new one current,
    /// then activates it with the given argument, so Activate already sees itself as current and
    /// may switch state again.
    /// </summary>
    public class StateManager<T> where T : class, IState
    {
        public T CurrentState { get; private set; }

        public void SetState(T state)
        {
            SetState(state, null);
        }

        public void SetState(T state, object obj)
        {
            var oldState = CurrentState;
            if (oldState != null)
                oldState.Deactivate();

            CurrentState = state;
            if (state != null)
                state.Activate(obj);
        }
    }
}
