namespace GlobalEngine.Base
{
    /// <summary>
    /// An element placed by a BoundingBox.
    /// </summary>
    public interface IBounded
    {
        BoundingBox BoundingBox { get; }
    }
}
