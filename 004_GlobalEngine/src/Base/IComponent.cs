namespace GlobalEngine.Base
{
    /// <summary>
    /// A placed element that updates and draws.
    /// </summary>
    public interface IComponent : IBounded, IUpdateable, IDrawable
    {
    }
}
