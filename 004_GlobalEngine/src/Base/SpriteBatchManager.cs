using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GlobalEngine.Base
{
    /// <summary>
    /// Begins the sprite batch plainly or clipped to a scissor rectangle. A Begin inside an open
    /// batch ends that batch first, and its End begins the outer one again.
    /// </summary>
    public class SpriteBatchManager : ISpriteBatchManager
    {
        private static readonly RasterizerState ScissorState = new RasterizerState { ScissorTestEnable = true, CullMode = CullMode.None };

        private readonly Stack<Rectangle?> _openBatches = new Stack<Rectangle?>();

        public SpriteBatch SpriteBatch { get; private set; }

        public SpriteBatchManager(SpriteBatch spriteBatch)
        {
            SpriteBatch = spriteBatch;
        }

        public void Begin()
        {
            Open(null);
        }

        public void Begin(Rectangle scissor)
        {
            // A clip nested in another clip is limited to the outer one.
            if (_openBatches.Count > 0 && _openBatches.Peek().HasValue)
                scissor = Rectangle.Intersect(scissor, _openBatches.Peek().Value);
            Open(scissor);
        }

        public void End()
        {
            if (_openBatches.Count == 0)
                return;

            SpriteBatch.End();
            _openBatches.Pop();
            if (_openBatches.Count > 0)
                BeginBatch(_openBatches.Peek());
        }

        private void Open(Rectangle? scissor)
        {
            if (_openBatches.Count > 0)
                SpriteBatch.End();
            _openBatches.Push(scissor);
            BeginBatch(scissor);
        }

        private void BeginBatch(Rectangle? scissor)
        {
            if (!scissor.HasValue)
            {
                SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                return;
            }

            var device = SpriteBatch.GraphicsDevice;
            device.ScissorRectangle = Rectangle.Intersect(scissor.Value, device.Viewport.Bounds);
            SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, ScissorState);
        }
    }
}
