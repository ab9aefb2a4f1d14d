using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FourWords.Tests.Harness
{
    /// <summary>
    /// A monospace SpriteFont for ASCII 32-126 in which every glyph is a solid 10x20 block, so a
    /// string measures 10 pixels a character by 20.
    /// </summary>
    public static class TestFont
    {
        public static SpriteFont Create(GraphicsDevice device)
        {
            const int count = 95;
            var texture = new Texture2D(device, 10 * count, 20);
            var pixels = new Color[texture.Width * texture.Height];
            for (var i = 0; i < pixels.Length; i++) pixels[i] = Color.White;
            texture.SetData(pixels);

            var bounds = new List<Rectangle>();
            var cropping = new List<Rectangle>();
            var characters = new List<char>();
            var kerning = new List<Vector3>();
            for (var i = 0; i < count; i++)
            {
                bounds.Add(new Rectangle(i * 10, 0, 10, 20));
                cropping.Add(new Rectangle(0, 0, 10, 20));
                characters.Add((char)(32 + i));
                kerning.Add(new Vector3(0, 10, 0));
            }
            return new SpriteFont(texture, bounds, cropping, characters, 20, 0, kerning, '?');
        }
    }
}
