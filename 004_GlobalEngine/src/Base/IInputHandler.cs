namespace GlobalEngine.Base
{
    /// <summary>
    /// An element that reads this frame's input.
    /// </summary>
    public interface IInputHandler
    {
        void HandleInput();
    }
}
