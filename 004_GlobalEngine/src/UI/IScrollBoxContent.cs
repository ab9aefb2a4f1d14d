using GlobalEngine.Base;

namespace GlobalEngine.UI
{
    /// <summary>
    /// Content that a ScrollBox hands its own box as Viewport; it clips itself and releases its
    /// children's touches when a drag becomes a scroll.
    /// </summary>
    public interface IScrollBoxContent : IComponentInputHandler
    {
        BoundingBox Viewport { get; set; }
        void ResetInputDetector();
    }
}
