using System.Collections.Generic;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;

namespace GlobalEngine.Helpers
{
    /// <summary>
    /// Sizes and places elements keeping proportions.
    /// </summary>
    public static class LayoutHelper
    {
        /// <summary>
        /// The largest size with the proportions of ratio that fits in maxSize.
        /// </summary>
        public static Vector2 FitIntoRespectRatio(Vector2 ratio, Vector2 maxSize)
        {
            if (ratio.X <= 0 || ratio.Y <= 0)
                return Vector2.Zero;

            var width = maxSize.X;
            var height = width * ratio.Y / ratio.X;
            if (height > maxSize.Y)
            {
                height = maxSize.Y;
                width = height * ratio.X / ratio.Y;
            }
            return new Vector2(width, height);
        }

        /// <summary>
        /// Resizes to the proportions of ratio within maxSize.
        /// </summary>
        public static Vector2 ResizeRespectRatio(Vector2 ratio, Vector2 maxSize)
        {
            return FitIntoRespectRatio(ratio, maxSize);
        }

        public static float GetWidthRespectRatio(float width, float height, float targetHeight)
        {
            return width / height * targetHeight;
        }

        public static float GetWidthRespectRatio(Vector2 ratio, float targetHeight)
        {
            return GetWidthRespectRatio(ratio.X, ratio.Y, targetHeight);
        }

        public static float GetHeightRespectRatio(Vector2 ratio, float targetWidth)
        {
            return ratio.Y / ratio.X * targetWidth;
        }

        /// <summary>
        /// The smallest rectangle that holds all the items' rectangles.
        /// </summary>
        public static RectangleF GetCombinedRectF(List<IBounded> items)
        {
            if (items == null || items.Count == 0)
                return RectangleF.Empty;

            var first = items[0].BoundingBox.Rectangle;
            float left = first.Left, top = first.Top, right = first.Right, bottom = first.Bottom;
            foreach (var item in items)
            {
                var rect = item.BoundingBox.Rectangle;
                if (rect.Left < left) left = rect.Left;
                if (rect.Top < top) top = rect.Top;
                if (rect.Right > right) right = rect.Right;
                if (rect.Bottom > bottom) bottom = rect.Bottom;
            }
            return new RectangleF(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Places the items down the area in order, with equal gaps above, between and below.
        /// </summary>
        public static void DistributeVertically(RectangleF area, IBounded[] items)
        {
            float total = 0;
            foreach (var item in items)
                total += item.BoundingBox.Height;

            var gap = (area.Height - total) / (items.Length + 1);
            var top = area.Top + gap;
            foreach (var item in items)
            {
                item.BoundingBox.Top = top;
                top += item.BoundingBox.Height + gap;
            }
        }
    }
}
