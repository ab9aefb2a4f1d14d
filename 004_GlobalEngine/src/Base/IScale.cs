using Microsoft.Xna.Framework;

namespace GlobalEngine.Base
{
    /// <summary>
    /// An element with an extra scale on top of its size.
    /// </summary>
    public interface IScale
    {
        Vector2 Scale { get; set; }
    }
}
