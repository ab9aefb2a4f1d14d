/*
 * Keeps a rectangle that can rotate about a normalized pivot and can follow a parent's position,
 * rotation and size. While a sync is active the stored position and rotation are relative to the
 * parent. Public getters add the parent's absolute values back, and setters subtract them. Each
 * setter raises a change flag and calls ProcessFlags, which turns flags into events and marks the
 * cached rotated bounds stale. EncompassingRect rebuilds those bounds lazily on its next read.
 * SetParent subscribes to the parent's events so parent changes flow into this box, and
 * SetParentToNull removes those handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace GlobalEngine.Base
{
    public class BoundingBox : IBounded
    {
        /// <summary>
        /// Tolerance for Width and Height: a change smaller than this, such as 10 to 10.0005, is
        /// ignored and raises no SizeChanged.
        /// </summary>
        private const float FloatingPointAccuracy = 0.001f;

        /// <summary>
        /// While a key from this lender is held, ProcessFlags returns early, so several setter
        /// calls can build up flags and have them raised by one later call.
        /// </summary>
        private readonly KeyLender _eventFlagKeyLender = new KeyLender();

        public event EventHandler PositionRelativeChanged;
        public event EventHandler PositionChanged;
        public event EventHandler RotationChanged;
        public event EventHandler SizeChanged;
        public event EventHandler OriginNormalizedChanged;

        private RectangleF _encompassingRectangle;
        /// <summary>
        /// Starts true, so the first EncompassingRect read rebuilds the bounds instead of trusting
        /// the copy made in the constructor.
        /// </summary>
        private bool _encompassingRectangleInvalid = true;
        private RectangleF _rectangle;
        private float _rotationRadiansRelative;
        private Vector2 _originNormalized;
        /// <summary>
        /// Active sync kinds. Transform is expanded before it is stored, so the list only holds
        /// Position, Rotation and Size, each at most once.
        /// </summary>
        private readonly List<ParentSyncType> _parentSyncs;

        BoundingBox IBounded.BoundingBox
        {
            get { return this; }
        }
        public IBounded Parent { get; private set; }
        public Vector2 Size
        {
            get { return new Vector2(Width, Height); }
            set
            {
                // Holding the key makes the ProcessFlags calls inside Width and Height return
                // early. The flag they set is then raised by the ProcessFlags call after the
                // release.
                var oldKey = _eventFlagKeyLender.AquireKey();
                Width = value.X;
                Height = value.Y;
                _eventFlagKeyLender.ReleaseKey(oldKey);
                ProcessFlags();
            }
        }
        public float Width
        {
            get { return _rectangle.Width; }
            set
            {
                // Negative sizes clamp to zero. For example, -5 on a box already 0 wide changes
                // nothing and raises no event.
                if (value < 0) value = 0;

                if (Math.Abs(_rectangle.Width - value) > FloatingPointAccuracy)
                {
                    _rectangle.Width = value;

                    _sizeChangedFlag = true;
                    ProcessFlags();
                }
            }
        }
        public float Height
        {
            get { return _rectangle.Height; }
            set
            {
                if (value < 0) value = 0;

                if (Math.Abs(_rectangle.Height - value) > FloatingPointAccuracy)
                {
                    _rectangle.Height = value;

                    _sizeChangedFlag = true;
                    ProcessFlags();
                }
            }
        }
        public Vector2 OriginNormalized
        {
            get { return _originNormalized; }
            set
            {
                // The origin is kept apart from the other change flags. Its event is raised at
                // once and ignores any held key. The pivot moves the rotated bounds, so they are
                // rebuilt on the next read.
                if (value != _originNormalized)
                {
                    _originNormalized = value;
                    _encompassingRectangleInvalid = true;

                    if (OriginNormalizedChanged != null)
                        OriginNormalizedChanged(this, null);
                }
            }
        }
        public RectangleF EncompassingRect
        {
            get
            {
                // Rebuilt only when a position, rotation, size or origin change has invalidated
                // it. Otherwise the cached relative bounds are reused.
                if (_encompassingRectangleInvalid)
                    SetupBoundingRectangle();

                // The cache is held relative to the parent. Only the parent's Left and Top are
                // added here; the parent's rotation enters through RotationRadians when the cache
                // is built.
                return new RectangleF(
                    _encompassingRectangle.X + (Parent != null && _parentSyncs.Contains(ParentSyncType.Position) ? Parent.BoundingBox.Left : 0),
                    _encompassingRectangle.Y + (Parent != null && _parentSyncs.Contains(ParentSyncType.Position) ? Parent.BoundingBox.Top : 0),
                    _encompassingRectangle.Width,
                    _encompassingRectangle.Height
                    );
            }
        }
        public RectangleF Rectangle
        {
            get
            {
                // Unrotated rectangle in absolute coordinates. Rotation is ignored here;
                // EncompassingRect gives the rotated extents.
                return new RectangleF(
                    _rectangle.X + (Parent != null && _parentSyncs.Contains(ParentSyncType.Position) ? Parent.BoundingBox.Rectangle.X : 0),
                    _rectangle.Y + (Parent != null && _parentSyncs.Contains(ParentSyncType.Position) ? Parent.BoundingBox.Rectangle.Y : 0),
                    _rectangle.Width,
                    _rectangle.Height
                    );
            }
            set
            {
                // Position is set before size, so listeners see the position events before the
                // size event.
                TopLeft = new Vector2(value.X, value.Y);
                Size = new Vector2(value.Width, value.Height);
            }
        }

        public float RotationDegrees
        {
            // Absolute rotation, summed up the parent chain when rotation is synced. A parent at
            // 30 degrees and a relative 15 gives 45.
            get { return MathHelper.ToDegrees(RotationRadiansRelative) + (Parent != null && _parentSyncs.Contains(ParentSyncType.Rotation) ? Parent.BoundingBox.RotationDegrees : 0); }
            set { RotationRadians = MathHelper.ToRadians(value); }
        }
        public float RotationRadians
        {
            get { return _rotationRadiansRelative + (Parent != null && _parentSyncs.Contains(ParentSyncType.Rotation) ? Parent.BoundingBox.RotationRadians : 0); }
            // Stores only the part beyond the parent. Setting 1.0 rad under a parent at 0.4 rad
            // stores 0.6 rad.
            set { RotationRadiansRelative = value - (Parent != null && _parentSyncs.Contains(ParentSyncType.Rotation) ? Parent.BoundingBox.RotationRadians : 0); }
        }
        public float Left
        {
            get { return TopLeft.X; }
            set { TopLeft = new Vector2(value, TopLeft.Y); }
        }
        public float Top
        {
            get { return TopLeft.Y; }
            set { TopLeft = new Vector2(TopLeft.X, value); }
        }
        public float Right
        {
            // Built from the stored rectangle plus the parent's Left, which matches TopLeft plus
            // Width. The setter moves the box and keeps its width.
            get { return _rectangle.Right + (Parent != null && _parentSyncs.Contains(ParentSyncType.Position) ? Parent.BoundingBox.Left : 0); }
            set { Left = value - Width; }
        }
        public float Bottom
        {
            get { return _rectangle.Bottom + (Parent != null && _parentSyncs.Contains(ParentSyncType.Position) ? Parent.BoundingBox.Top : 0); }
            set { Top = value - Height; }
        }
        public Vector2 Center
        {
            // Same as TopLeft plus half the size. For example, TopLeft (10,20) and size (40,60)
            // give (30,50).
            get { return TopLeftRelative + new Vector2(Width / 2f, Height / 2f) + (Parent != null && _parentSyncs.Contains(ParentSyncType.Position) ? Parent.BoundingBox.TopLeft : Vector2.Zero); }
            set { TopLeft = new Vector2(value.X - Width / 2, value.Y - Height / 2); }
        }
        public float CenterX
        {
            get { return Left + Width / 2; }
            set { Left = value - Width / 2; }
        }
        public float CenterY
        {
            get { return Top + Height / 2; }
            set { Top = value - Height / 2; }
        }
        public Vector2 TopLeft
        {
            get
            {
                return TopLeftRelative + (Parent != null && _parentSyncs.Contains(ParentSyncType.Position)
                    ? Parent.BoundingBox.TopLeft
                    : Vector2.Zero);
            }
            set
            {
                TopLeftRelative = new Vector2(value.X, value.Y) -
                                  (Parent != null && _parentSyncs.Contains(ParentSyncType.Position)
                                      ? Parent.BoundingBox.TopLeft
                                      : Vector2.Zero);
            }
        }
        public Vector2 TopRight
        {
            get
            {
                return new Vector2(_rectangle.Right, _rectangle.Top) + (Parent != null && _parentSyncs.Contains(ParentSyncType.Position) ? Parent.BoundingBox.TopLeft : Vector2.Zero);
            }
            set { TopLeft = new Vector2(value.X - _rectangle.Width, value.Y); }
        }
        public Vector2 BottomRight
        {
            get
            {
                return new Vector2(_rectangle.Right, _rectangle.Bottom) + (Parent != null && _parentSyncs.Contains(ParentSyncType.Position) ? Parent.BoundingBox.TopLeft : Vector2.Zero);
            }
            set { TopLeft = new Vector2(value.X - Width, value.Y - Height); }
        }
        public Vector2 BottomLeft
        {
            get
            {
                return new Vector2(_rectangle.Left, _rectangle.Bottom) + (Parent != null && _parentSyncs.Contains(ParentSyncType.Position) ? Parent.BoundingBox.TopLeft : Vector2.Zero);
            }
            set { TopLeft = new Vector2(value.X, value.Y - Height); }
        }
        public Vector2 Origin
        {
            // Absolute pivot point. Left 10, Width 20 and OriginNormalized.X 0.5 give X = 20. The
            // setter moves the box so the pivot lands on the given point, leaving the size alone.
            get { return new Vector2(Left + OriginNormalized.X * Width, Top + OriginNormalized.Y * Height); }
            set { TopLeft = new Vector2(value.X - Width * OriginNormalized.X, value.Y - Height * OriginNormalized.Y); }
        }

        private float RotationRadiansRelative
        {
            get { return _rotationRadiansRelative; }
            set
            {
                _rotationRadiansRelative = value;
                // Only values above two pi are reduced, by whole turns: 7.0 rad becomes about
                // 0.717. Negative values are stored as they are.
                if (_rotationRadiansRelative > MathHelper.TwoPi)
                    _rotationRadiansRelative -= (int)(_rotationRadiansRelative / MathHelper.TwoPi) * (MathHelper.TwoPi);

                // The flag is set even when the value is unchanged, so every assignment raises
                // RotationChanged.
                _rotationChangedFlag = true;
                ProcessFlags();
            }
        }
        private Vector2 TopLeftRelative
        {
            get { return new Vector2(_rectangle.Left, _rectangle.Top); }
            set
            {
                _rectangle.X = value.X;
                _rectangle.Y = value.Y;

                // A relative move also moves the absolute position, so both events fire.
                _positionRelativeChangedFlag = true;
                _positionAbsChangedFlag = true;
                ProcessFlags();
            }
        }

        public BoundingBox()
            : this(default(RectangleF))
        { }
        public BoundingBox(float x, float y, float width, float height)
            : this(new RectangleF(x, y, width, height))
        { }
        public BoundingBox(RectangleF rectangle)
        {
            _rectangle = rectangle;
            _encompassingRectangle = rectangle;
            _parentSyncs = new List<ParentSyncType>(3);
        }

        public void SetParent(IBounded parent, params ParentSyncType[] parentSyncType)
        {
            // Only direct self-parenting is checked here.
            if (parent == this)
                throw new Exception("Cannot set parent to self");
            if (parentSyncType.Length == 0)
                throw new Exception("No sync types passed");
            // Detaching first restores the absolute position and rotation into the relative
            // fields, which the sync steps below depend on.
            SetParentToNull();
            // Transform follows the parent's position, rotation and size together.
            if (parentSyncType.Contains(ParentSyncType.Transform))
                parentSyncType = new[] { ParentSyncType.Position, ParentSyncType.Rotation, ParentSyncType.Size };

            Parent = parent;

            foreach (ParentSyncType syncType in parentSyncType)
            {
                if (syncType == ParentSyncType.Position)
                {
                    if (_parentSyncs.Contains(ParentSyncType.Position))
                        continue;
                    _parentSyncs.Add(ParentSyncType.Position);
                    Parent.BoundingBox.PositionChanged += ParentPositionChanged;
                    // TopLeftRelative still holds the absolute position here. Assigning it through
                    // TopLeft subtracts the parent's TopLeft, so the box does not jump. For
                    // example, a box at (50,50) under a parent at (20,10) stores (30,40).
                    TopLeft = TopLeftRelative;
                    continue;
                }
                if (syncType == ParentSyncType.Rotation)
                {
                    if (_parentSyncs.Contains(ParentSyncType.Rotation))
                        continue;
                    _parentSyncs.Add(ParentSyncType.Rotation);
                    Parent.BoundingBox.RotationChanged += ParentRotationChanged;
                    // Same idea for rotation: the current absolute angle is kept, and the parent's
                    // angle is subtracted from the stored relative value.
                    RotationRadians = RotationRadiansRelative;
                    continue;
                }
                if (syncType == ParentSyncType.Size)
                {
                    if (_parentSyncs.Contains(ParentSyncType.Size))
                        continue;
                    _parentSyncs.Add(ParentSyncType.Size);
                    Parent.BoundingBox.SizeChanged += ParentSizeChanged;
                    // Copies the parent's size at once instead of waiting for the parent's next
                    // SizeChanged.
                    ParentSizeChanged(this, null);
                    continue;
                }
            }

            // Raises any flags still pending after the steps above.
            ProcessFlags();
        }
        public void SetParentToNull()
        {
            if (Parent == null)
                return;
            // Absolute values are read while the parent offsets still apply, so the box stays
            // where it appears once it is detached.
            Vector2 oldTopLeft = TopLeft;
            float oldRotation = RotationRadians;

            // All three handlers are removed regardless of which syncs were active. Removing a
            // handler that was never added leaves a C# event unchanged.
            Parent.BoundingBox.PositionChanged -= ParentPositionChanged;
            Parent.BoundingBox.RotationChanged -= ParentRotationChanged;
            Parent.BoundingBox.SizeChanged -= ParentSizeChanged;

            _parentSyncs.Clear();
            Parent = null;
            TopLeft = oldTopLeft;
            RotationRadians = oldRotation;
        }

        private void ParentPositionChanged(object sender, EventArgs e)
        {
            // A parent move changes only this box's absolute position, so only PositionChanged
            // fires. That event reaches this box's own children in turn.
            _positionAbsChangedFlag = true;
            ProcessFlags();
        }
        private void ParentRotationChanged(object sender, EventArgs e)
        {
            _rotationChangedFlag = true;
            ProcessFlags();
        }
        private void ParentSizeChanged(object sender, EventArgs e)
        {
            // Goes through the Size setter, so the usual tolerance, clamping and SizeChanged apply
            // to this box.
            Size = Parent.BoundingBox.Size;
        }

        private bool _positionRelativeChangedFlag = false;
        private bool _positionAbsChangedFlag = false;
        private bool _rotationChangedFlag = false;
        private bool _sizeChangedFlag = false;

        /// <summary>
        /// Each flag is cleared before its event is raised, so a handler that changes the box again
        /// sets the flag anew. Events fire in a fixed order: relative position, absolute position,
        /// rotation, then size.
        /// </summary>
        private void ProcessFlags()
        {
            if (!_eventFlagKeyLender.IsKeyFree)
                return;

            if (_positionRelativeChangedFlag)
            {
                _positionRelativeChangedFlag = false;
                _encompassingRectangleInvalid = true;
                if (PositionRelativeChanged != null)
                    PositionRelativeChanged(this, null);
            }
            if (_positionAbsChangedFlag)
            {
                _positionAbsChangedFlag = false;
                _encompassingRectangleInvalid = true;
                if (PositionChanged != null)
                    PositionChanged(this, null);
            }
            if (_rotationChangedFlag)
            {
                _rotationChangedFlag = false;
                _encompassingRectangleInvalid = true;
                if (RotationChanged != null)
                    RotationChanged(this, null);
            }
            if (_sizeChangedFlag)
            {
                _sizeChangedFlag = false;
                _encompassingRectangleInvalid = true;
                if (SizeChanged != null)
                    SizeChanged(this, null);
            }
        }
        public bool PointIsWithin(Int2 point)
        {
            return PointIsWithin((float)point.X, (float)point.Y);
        }
        public bool PointIsWithin(Vector2 point)
        {
            return PointIsWithin(point.X, point.Y);
        }
        public bool PointIsWithin(float x, float y)
        {
            // Tests against the axis-aligned rotated extents, not the rotated shape. Points near
            // the corners of a rotated box can test inside although they fall outside the box
            // itself.
            return EncompassingRect.Contains(x, y);
        }
        public void SetOriginPosition(Vector2 positionAbsolute)
        {
            // Turns the absolute point into a fraction of the size. With TopLeft (10,10), size
            // (20,40) and point (20,30), the origin becomes (0.5,0.5).
            positionAbsolute -= TopLeft;

            OriginNormalized = new Vector2(positionAbsolute.X / Width, positionAbsolute.Y / Height);
        }

        private void SetupBoundingRectangle()
        {
            // Uses the absolute angle, parent included. Below a tenth of a degree the unrotated
            // rectangle is used as is, which skips the matrix work.
            if (Math.Abs(RotationDegrees - 0) < 0.1f)
            {
                _encompassingRectangle = _rectangle;
                _encompassingRectangleInvalid = false;
                return;
            }
            // The pivot in local coordinates. The matrix moves it to zero, rotates, then moves it
            // to the pivot's position relative to the parent. The result is in the same relative
            // space as _rectangle.
            var midPoint = new Vector2(Width * OriginNormalized.X, Height * OriginNormalized.Y);
            Matrix objectTransform =
                Matrix.CreateTranslation(new Vector3(-midPoint, 0)) *
                Matrix.CreateRotationZ(RotationRadians) *
                Matrix.CreateTranslation(new Vector3(
                    new Vector2(TopLeftRelative.X + OriginNormalized.X * Width,
                                TopLeftRelative.Y + OriginNormalized.Y * Height), 0));
            _encompassingRectangle = CalculateBoundingRectangle(
                new RectangleF(0, 0, Width, Height),
                objectTransform);
            _encompassingRectangleInvalid = false;
        }
        /// <summary>
        /// Transforms the four corners and takes their extents. A 10 by 10 square rotated 45
        /// degrees gives about 14.14 by 14.14, and rotated 90 degrees it stays 10 by 10.
        /// </summary>
        private static RectangleF CalculateBoundingRectangle(RectangleF rectangle, Matrix transform)
        {
            // Get all four corners in local space
            var leftTop = new Vector2(rectangle.Left, rectangle.Top);
            var rightTop = new Vector2(rectangle.Right, rectangle.Top);
            var leftBottom = new Vector2(rectangle.Left, rectangle.Bottom);
            var rightBottom = new Vector2(rectangle.Right, rectangle.Bottom);

            // Transform all four corners into work space
            Vector2.Transform(ref leftTop, ref transform, out leftTop);
            Vector2.Transform(ref rightTop, ref transform, out rightTop);
            Vector2.Transform(ref leftBottom, ref transform, out leftBottom);
            Vector2.Transform(ref rightBottom, ref transform, out rightBottom);

            // Find the minimum and maximum extents of the rectangle in world space
            Vector2 min = Vector2.Min(Vector2.Min(leftTop, rightTop),
                                      Vector2.Min(leftBottom, rightBottom));
            Vector2 max = Vector2.Max(Vector2.Max(leftTop, rightTop),
                                      Vector2.Max(leftBottom, rightBottom));

            // Return that as a rectangle
            return new RectangleF(min.X, min.Y, (max.X - min.X), (max.Y - min.Y));
        }
    }
}
