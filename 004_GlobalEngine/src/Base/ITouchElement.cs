using GlobalEngine.TouchInput;

namespace GlobalEngine.Base
{
    /// <summary>
    /// A component that detects touches through its InputDetector.
    /// </summary>
    public interface ITouchElement : IComponentInputHandler
    {
        InputDetector InputDetector { get; }
    }
}
