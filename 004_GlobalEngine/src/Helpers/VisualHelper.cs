using GlobalEngine.Visual;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Texture = GlobalEngine.Visual.Texture;

namespace GlobalEngine.Helpers
{
    /// <summary>
    /// Plain white pixels for lines and solid-colour areas. The engine sets it up with its sprite
    /// batch.
    /// </summary>
    public class VisualHelper
    {
        private static readonly VisualHelper _instance = new VisualHelper();

        private Texture2D _white;
        private SpriteBatch _spriteBatch;

        public static VisualHelper Instance
        {
            get { return _instance; }
        }

        public void Initialize(SpriteBatch spriteBatch)
        {
            _spriteBatch = spriteBatch;
            _white = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
            _white.SetData(new[] { Color.White });
        }

        /// <summary>
        /// A 1x1 white texture, stretched and tinted by its users.
        /// </summary>
        public Texture2D GetTexture2D()
        {
            return _white;
        }

        /// <summary>
        /// A new area of solid colour.
        /// </summary>
        public Texture GetTexture(Color color)
        {
            return new Texture(_white, _spriteBatch) { Tint = color };
        }
    }
}
