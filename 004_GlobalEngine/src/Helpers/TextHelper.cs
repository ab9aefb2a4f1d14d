using GlobalEngine.Visual;
using Microsoft.Xna.Framework;

namespace GlobalEngine.Helpers
{
    public static class TextHelper
    {
        /// <summary>
        /// Gives every label the smallest text scale among them, so they read at one size, and
        /// returns it.
        /// </summary>
        public static Vector2 UnifySpriteScale(params TextLabel[] labels)
        {
            if (labels.Length == 0)
                return Vector2.One;

            var smallest = labels[0].SpriteScale;
            foreach (var label in labels)
                if (label.SpriteScale.X < smallest.X)
                    smallest = label.SpriteScale;

            foreach (var label in labels)
                label.SpriteScale = smallest;
            return smallest;
        }
    }
}
