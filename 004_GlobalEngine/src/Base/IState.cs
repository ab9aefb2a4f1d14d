namespace GlobalEngine.Base
{
    /// <summary>
    /// A state of a StateManager; Activate gets the argument given to SetState.
    /// </summary>
    public interface IState
    {
        void Activate(object obj);
        void Deactivate();
    }
}
