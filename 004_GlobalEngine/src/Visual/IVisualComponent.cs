using GlobalEngine.Base;

namespace GlobalEngine.Visual
{
    /// <summary>
    /// A drawn component with an extra scale that can be copied.
    /// </summary>
    public interface IVisualComponent : IComponent, IScale
    {
        IVisualComponent GetDeepCopy();
    }
}
