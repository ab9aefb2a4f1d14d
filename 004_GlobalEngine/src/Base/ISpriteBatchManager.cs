using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GlobalEngine.Base
{
    /// <summary>
    /// Begins and ends a sprite batch; a clipped Begin may be nested inside an open batch.
    /// </summary>
    public interface ISpriteBatchManager
    {
        SpriteBatch SpriteBatch { get; }
        void Begin();
        void Begin(Rectangle scissor);
        void End();
    }
}
