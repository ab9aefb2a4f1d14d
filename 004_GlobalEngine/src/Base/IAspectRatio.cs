using Microsoft.Xna.Framework;

namespace GlobalEngine.Base
{
    /// <summary>
    /// An element whose proportions are given as a width and height.
    /// </summary>
    public interface IAspectRatio
    {
        Vector2 AspectRatio { get; }
    }
}
