namespace GlobalEngine.Base
{
    /// <summary>
    /// An element that is laid out once, on Initialize.
    /// </summary>
    public interface IInitializable
    {
        bool Initialized { get; }
        void Initialize(object obj);
    }
}
