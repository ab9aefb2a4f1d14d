using Microsoft.Xna.Framework;

namespace GlobalEngine.Base
{
    /// <summary>
    /// A pair of ints: a point or size in pixels, or a grid's (row, column).
    /// </summary>
    public struct Int2
    {
        public static readonly Int2 Zero = new Int2(0, 0);

        public int X { get; set; }
        public int Y { get; set; }

        public Int2(int x, int y) : this()
        {
            X = x;
            Y = y;
        }

        public static implicit operator Vector2(Int2 value)
        {
            return new Vector2(value.X, value.Y);
        }
    }
}
