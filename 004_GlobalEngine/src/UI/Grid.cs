/*
 * Splits its box into tracks on each axis through GetSizes and places each added component in its
 * cell through Place. Adding an element places it at once and then ties its box to the grid's
 * position. A change to the grid's size, SetRatio and SetFixed each run Layout, which places every
 * element again using freshly computed track sizes. Update, Draw and HandleInput pass on to the
 * elements, each over a copy of the element list.
 */
using System;
using System.Collections.Generic;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using Microsoft.Xna.Framework;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace GlobalEngine.UI
{
    /// <summary>
    /// Lays components out in rows and columns. A row or column is either fixed in pixels or
    /// takes a share of what the fixed ones leave, by its ratio (1 unless set). Added elements
    /// follow the grid's position and are laid out again whenever the grid is resized.
    /// </summary>
    public class Grid : IComponentInputHandler
    {
        /// <summary>
        /// Each track has a ratio and an optional fixed pixel size. While the fixed size is set,
        /// the ratio is kept but ignored.
        /// </summary>
        private readonly float[] _rowRatios;
        private readonly float[] _columnRatios;
        private readonly float?[] _rowFixed;
        private readonly float?[] _columnFixed;
        private readonly List<Cell> _elements = new List<Cell>();

        public BoundingBox BoundingBox { get; private set; }

        public int RowCount
        {
            get { return _rowRatios.Length; }
        }

        /// <summary>
        /// With no area the grid starts at zero size, so elements added now get empty cells until
        /// the box is resized.
        /// </summary>
        public Grid(int rows, int columns)
            : this(rows, columns, RectangleF.Empty)
        { }

        public Grid(int rows, int columns, Vector2 size)
            : this(rows, columns, new RectangleF(0, 0, size.X, size.Y))
        { }

        public Grid(Int2 rowsColumns, RectangleF area)
            : this(rowsColumns.X, rowsColumns.Y, area)
        { }

        public Grid(int rows, int columns, RectangleF area)
        {
            _rowRatios = new float[rows];
            _columnRatios = new float[columns];
            _rowFixed = new float?[rows];
            _columnFixed = new float?[columns];
            for (var i = 0; i < rows; i++) _rowRatios[i] = 1;
            for (var i = 0; i < columns; i++) _columnRatios[i] = 1;

            BoundingBox = new BoundingBox(area);
            // Only size changes trigger Layout; when the grid moves, its elements follow through
            // the position parenting set in AddElement.
            BoundingBox.SizeChanged += (sender, args) => Layout();
        }

        /// <summary>
        /// Giving a track a ratio also drops any fixed size it had. The index must be within the
        /// row or column count.
        /// </summary>
        public void SetRatio(GridAcess axis, int index, float ratio)
        {
            if (axis == GridAcess.Row)
            {
                _rowRatios[index] = ratio;
                _rowFixed[index] = null;
            }
            else
            {
                _columnRatios[index] = ratio;
                _columnFixed[index] = null;
            }
            Layout();
        }

        /// <summary>
        /// The stored ratio is left unchanged and comes back into use only when SetRatio clears the
        /// fixed size.
        /// </summary>
        public void SetFixed(GridAcess axis, int index, float size)
        {
            if (axis == GridAcess.Row)
                _rowFixed[index] = size;
            else
                _columnFixed[index] = size;
            Layout();
        }

        /// <summary>
        /// Track sizes are computed again from the current box on every call; the column gives the
        /// width and the row gives the height.
        /// </summary>
        public Vector2 GetCellSize(int row, int column)
        {
            return new Vector2(GetSizes(_columnRatios, _columnFixed, BoundingBox.Width)[column],
                               GetSizes(_rowRatios, _rowFixed, BoundingBox.Height)[row]);
        }

        public void AddElement(IComponent element, Int2 cell)
        {
            AddElement(element, cell, HorizentalAlign.Stretch, VerticalAlign.Stretch);
        }

        public void AddElement(IComponent element, Int2 cell, HorizentalAlign horizentalAlign, VerticalAlign verticalAlign)
        {
            AddElement(element, cell, horizentalAlign, verticalAlign, Vector4.Zero);
        }

        /// <summary>
        /// The margin is kept free on both sides of the cell, across and down.
        /// </summary>
        public void AddElement(IComponent element, Int2 cell, HorizentalAlign horizentalAlign, VerticalAlign verticalAlign, Vector2 margin)
        {
            AddElement(element, cell, horizentalAlign, verticalAlign, new Vector4(margin.X, margin.Y, margin.X, margin.Y));
        }

        /// <summary>
        /// The padding is kept free inside the cell: left, top, right and bottom.
        /// </summary>
        public void AddElement(IComponent element, Int2 cell, HorizentalAlign horizentalAlign, VerticalAlign verticalAlign, Vector4 padding)
        {
            var entry = new Cell { Element = element, Position = cell, Horizental = horizentalAlign, Vertical = verticalAlign, Padding = padding };
            _elements.Add(entry);
            // Place uses the current track sizes at once; later changes to the grid reach the
            // element through Layout.
            Place(entry, GetSizes(_columnRatios, _columnFixed, BoundingBox.Width), GetSizes(_rowRatios, _rowFixed, BoundingBox.Height));
            element.BoundingBox.SetParent(this.BoundingBox, ParentSyncType.Position);
        }

        /// <summary>
        /// Lets every element go; each stays where it is.
        /// </summary>
        public void Clear()
        {
            // Clearing does not lay anything out again, so each element keeps its last size and
            // position.
            foreach (var cell in _elements)
                cell.Element.BoundingBox.SetParentToNull();
            _elements.Clear();
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            // Looping over a copy lets an element add to or clear the grid during the loop without
            // breaking it.
            foreach (var cell in new List<Cell>(_elements))
                cell.Element.Update(elapsedGameTime);
        }

        public void Draw(Color tint)
        {
            foreach (var cell in new List<Cell>(_elements))
                cell.Element.Draw(tint);
        }

        public void HandleInput()
        {
            foreach (var cell in new List<Cell>(_elements))
            {
                var inputHandler = cell.Element as IInputHandler;
                if (inputHandler != null)
                    inputHandler.HandleInput();
            }
        }

        private void Layout()
        {
            var columns = GetSizes(_columnRatios, _columnFixed, BoundingBox.Width);
            var rows = GetSizes(_rowRatios, _rowFixed, BoundingBox.Height);
            foreach (var cell in _elements)
                Place(cell, columns, rows);
        }

        /// <summary>
        /// Stretch fills the cell on that axis. Otherwise an element with no size gets the cell's
        /// size, and one with a size takes the largest size with its proportions that fits the
        /// cell; then it is aligned.
        /// </summary>
        private void Place(Cell cell, float[] columns, float[] rows)
        {
            var box = cell.Element.BoundingBox;
            float left = BoundingBox.Left, top = BoundingBox.Top;
            // Position.X is the row and Position.Y the column. The left edge adds up the widths of
            // all earlier columns, and the top edge adds up the heights of all earlier rows.
            for (var i = 0; i < cell.Position.Y; i++) left += columns[i];
            for (var i = 0; i < cell.Position.X; i++) top += rows[i];
            left += cell.Padding.X;
            top += cell.Padding.Y;
            // Padding holds left in X, top in Y, right in Z and bottom in W. A cell smaller than
            // its padding gives zero space rather than negative space.
            var inner = new Vector2(Math.Max(0, columns[cell.Position.Y] - cell.Padding.X - cell.Padding.Z),
                                    Math.Max(0, rows[cell.Position.X] - cell.Padding.Y - cell.Padding.W));

            var size = box.Size;
            if (size.X <= 0 || size.Y <= 0)
                size = inner;
            else
                size = LayoutHelper.FitIntoRespectRatio(size, inner);
            // Stretch overrides the fitted size on its own axis only, so stretching one axis can
            // change the element's proportions.
            if (cell.Horizental == HorizentalAlign.Stretch) size.X = inner.X;
            if (cell.Vertical == VerticalAlign.Stretch) size.Y = inner.Y;
            box.Size = size;

            float x = left, y = top;
            // Left and Top keep the padded corner, and so does Stretch, whose size equals the
            // inner area. Center shares out the spare space: a 40-wide element in a 100-wide inner
            // area moves 30 to the right, and Right moves it 60.
            if (cell.Horizental == HorizentalAlign.Center) x += (inner.X - size.X) / 2;
            else if (cell.Horizental == HorizentalAlign.Right) x += inner.X - size.X;
            if (cell.Vertical == VerticalAlign.Center) y += (inner.Y - size.Y) / 2;
            else if (cell.Vertical == VerticalAlign.Bottom) y += inner.Y - size.Y;
            box.TopLeft = new Vector2(x, y);
        }

        /// <summary>
        /// Fixed sizes are subtracted from the total and what is left is shared by ratio. A total
        /// of 300 with one track fixed at 100 and two tracks of ratio 1 and 3 gives 100, 50 and
        /// 150. If the fixed sizes exceed the total, or the ratios add up to 0, the ratio tracks
        /// get 0, while fixed tracks keep their value even past the total.
        /// </summary>
        private static float[] GetSizes(float[] ratios, float?[] fixedSizes, float total)
        {
            float free = total, ratioSum = 0;
            for (var i = 0; i < ratios.Length; i++)
            {
                if (fixedSizes[i].HasValue) free -= fixedSizes[i].Value;
                else ratioSum += ratios[i];
            }
            var sizes = new float[ratios.Length];
            for (var i = 0; i < ratios.Length; i++)
                sizes[i] = fixedSizes[i].HasValue ? fixedSizes[i].Value : (ratioSum > 0 ? Math.Max(0, free) * ratios[i] / ratioSum : 0);
            return sizes;
        }

        /// <summary>
        /// Holds the settings for one element, which Place reads again on every layout.
        /// </summary>
        private class Cell
        {
            public IComponent Element;
            public Int2 Position;
            public HorizentalAlign Horizental;
            public VerticalAlign Vertical;
            public Vector4 Padding;
        }
    }
}
