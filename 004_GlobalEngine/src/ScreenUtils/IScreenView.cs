using GlobalEngine.Base;

namespace GlobalEngine.ScreenUtils
{
    /// <summary>
    /// What a screen shows.
    /// </summary>
    public interface IScreenView : IComponent
    {
        Screen Screen { get; }
    }
}
