using Microsoft.Xna.Framework;

namespace GlobalEngine.Base
{
    /// <summary>
    /// An element that draws itself, mixing its own tint with the given one.
    /// </summary>
    public interface IDrawable
    {
        void Draw(Color tint);
    }
}
