/*
 * Right, Bottom and Center are derived from X, Y, Width and Height. Bottom is the only derived
 * edge that can be set, and setting it moves Y.
 */
using Microsoft.Xna.Framework;

namespace GlobalEngine.Base
{
    /// <summary>
    /// A rectangle with float position and size.
    /// </summary>
    public struct RectangleF
    {
        /// <summary>
        /// All zeros, the struct's default; LayoutHelper returns it for an empty item list.
        /// </summary>
        public static readonly RectangleF Empty = new RectangleF();

        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        public float Left { get { return X; } }
        public float Top { get { return Y; } }
        public float Right { get { return X + Width; } }
        /// <summary>
        /// Setting the bottom moves the rectangle and keeps its height.
        /// </summary>
        public float Bottom { get { return Y + Height; } set { Y = value - Height; } }
        /// <summary>
        /// Example: (10, 20, 30, 40) has its centre at (25, 40).
        /// </summary>
        public Vector2 Center { get { return new Vector2(X + Width / 2f, Y + Height / 2f); } }

        public RectangleF(float x, float y, float width, float height) : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Edges count as inside.
        /// </summary>
        public bool Contains(float x, float y)
        {
            return x >= Left && x <= Right && y >= Top && y <= Bottom;
        }

        public bool Intersects(RectangleF other)
        {
            // The comparisons are strict, so rectangles that only share an edge do not intersect,
            // unlike Contains. Example: (0,0,10,10) and (10,0,5,5) fail on 10 < 10.
            return other.Left < Right && Left < other.Right && other.Top < Bottom && Top < other.Bottom;
        }

        public override string ToString()
        {
            // Doubled braces print literal braces, e.g. {X:0 Y:0 Width:10 Height:5}.
            return string.Format("{{X:{0} Y:{1} Width:{2} Height:{3}}}", X, Y, Width, Height);
        }
    }
}
