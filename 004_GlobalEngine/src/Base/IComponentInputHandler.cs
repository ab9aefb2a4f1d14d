namespace GlobalEngine.Base
{
    /// <summary>
    /// A component that also reads input.
    /// </summary>
    public interface IComponentInputHandler : IComponent, IInputHandler
    {
    }
}
