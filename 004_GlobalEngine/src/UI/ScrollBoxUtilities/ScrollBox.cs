/*
 * Hosts one content component inside a rectangular viewport and lets touch drags move it, with
 * flick coasting and an animated spring back into bounds. A private machine of four nested states
 * drives the motion: a press while idle, coasting or springing back starts a drag, and releasing
 * starts coasting with the drag's averaged velocity. Coasting that slows down or leaves the bounds
 * hands over to a 150 ms return animation that ends in idle. Every state reads the frame time
 * stored by Update and moves the content by writing its BoundingBox.TopLeft. The bounds tests and
 * GetCorrectTopLeftPos decide where content may rest: on an axis where it is no larger than the
 * viewport it sits at the alignment position, and otherwise it must cover the viewport.
 */
using System;
using System.Linq;
using GlobalEngine.Base;
using GlobalEngine.ModifierUtils;
using GlobalEngine.Modifiers;
using GlobalEngine.TouchInput;

using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;

using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace GlobalEngine.UI.ScrollBoxUtilities
{
    public class ScrollBox : ITouchElement
    {
        /// <summary>
        /// Backing delegate for ContentChanged; raised by SetContent and Clear.
        /// </summary>
        private EventHandler _contentChanged;

        #region Services

        /// <summary>
        /// Frame time from the most recent Update; the states read it in HandleInput to advance the
        /// drag history, the coasting decay and the return animation.
        /// </summary>
        private TimeSpan _elapsedGameTime;
        private readonly ISpriteBatchManager _spriteBatchManager;
        private readonly InputManager _inputManager;

        #endregion

        #region StateManager & States

        /// <summary>
        /// Each state adds its event handlers in Activate and removes them in Deactivate.
        /// </summary>
        private readonly StateManager<IScrollBoxState> _stateManager = new StateManager<IScrollBoxState>();

        /// <summary>
        /// One instance of each state is reused for the scroll box's lifetime, and the states reach
        /// each other through these fields, for example by setting _stateDragging.TouchID before
        /// switching to it.
        /// </summary>
        private readonly StateIdle _stateIdle;
        private readonly StateDragging _stateDragging;
        private readonly StateDecelerating _stateDecelerating;
        private readonly StateElasticPosReturn _stateElasticPosReturn;

        #endregion

        #region Implementation of ITouchElement

        public BoundingBox BoundingBox { get; private set; }

        public IComponent Content { get; set; }

        /// <summary>
        /// Returns the content's own box object, so a state that adds to its TopLeft moves the
        /// content directly; null when there is no content.
        /// </summary>
        public BoundingBox ContentsCombined
        {
            get { return Content == null ? null : Content.BoundingBox; }
        }

        public InputDetector InputDetector { get; private set; }

        #endregion Implementation of ITouchElement

        public ScrollBoxState State { get { return _stateManager.CurrentState.State; } }

        /// <summary>
        /// With X or Y, the other component of drag and flick velocity is zeroed; the constructor
        /// sets XY.
        /// </summary>
        public ScrollAxis ScrollAxis { get; set; }

        /// <summary>
        /// Where content no taller than the viewport is held; taller content ignores this setting.
        /// </summary>
        public VerticalAlignment VerticalAlignmentPosition { get; set; }

        /// <summary>
        /// Where content no wider than the viewport is held; wider content ignores this setting.
        /// </summary>
        public HorizentalAlignment HorizentalAlignmentPosition { get; set; }

        public event EventHandler ContentChanged
        {
            add { _contentChanged += value; }
            remove { _contentChanged -= value; }
        }

        public ScrollBox(ISpriteBatchManager spriteBatchManager, InputManager inputManager)
            : this(spriteBatchManager, inputManager, default(RectangleF)) {

        }

        /// <summary>
        /// drawArea becomes the viewport, and the two-argument overload passes default(RectangleF).
        /// Idle is entered last, because its Activate subscribes to the BoundingBox and
        /// InputDetector created above.
        /// </summary>
        public ScrollBox(ISpriteBatchManager spriteBatchManager, InputManager inputManager, RectangleF drawArea) {
            _inputManager = inputManager;
            _spriteBatchManager = spriteBatchManager;

            BoundingBox = new BoundingBox(drawArea);
            InputDetector = new InputDetector(this, inputManager);

            ScrollAxis = ScrollAxis.XY;
            VerticalAlignmentPosition = VerticalAlignment.Center;
            HorizentalAlignmentPosition = HorizentalAlignment.Center;

            _stateDragging = new StateDragging(this);
            _stateIdle = new StateIdle(this);
            _stateDecelerating = new StateDecelerating(this);
            _stateElasticPosReturn = new StateElasticPosReturn(this);

            _stateManager.SetState(_stateIdle);
        }

        /// <summary>
        /// The states use whatever time the last call stored here; with no content only the time is
        /// stored.
        /// </summary>
        public void Update(TimeSpan elapsedGameTime) {
            _elapsedGameTime = elapsedGameTime;

            if (Content == null)
                return;

            Content.Update(elapsedGameTime);
        }

        /// <summary>
        /// Content implementing IScrollBoxContent draws itself with no batch opened here. Any other
        /// content is drawn between Begin and End, which get the viewport rectangle with its float
        /// edges truncated to int (a Left of 10.7 becomes 10).
        /// </summary>
        public virtual void Draw(Color tint) {
            if (Content == null)
                return;

            if (Content is IScrollBoxContent) {
                Content.Draw(tint);
            } else {
                _spriteBatchManager.Begin(new Rectangle((int)BoundingBox.Left, (int)BoundingBox.Top, (int)BoundingBox.Width, (int)BoundingBox.Height));
                Content.Draw(tint);
                _spriteBatchManager.End();
            }
        }

        /// <summary>
        /// If InputDetector raises Pressed here, the handlers of Idle, Decelerating or
        /// ElasticPosReturn can switch to Dragging before CurrentState is read, so the new state
        /// handles this same frame.
        /// </summary>
        public void HandleInput() {
            InputDetector.HandleInput();
            _stateManager.CurrentState.HandleInput();
        }

        /// <summary>
        /// Clear runs first, so replacing existing content raises ContentChanged twice: once with
        /// Content null and once with the new content. Passing null only clears. Scroll-aware
        /// content gets the scroll box's own BoundingBox object as its Viewport. The content is
        /// then placed by GetCorrectTopLeftPos.
        /// </summary>
        public void SetContent(IComponent content) {
            Clear();

            if (content == null)
                return;

            var scrollBoxContent = content as IScrollBoxContent;

            if (scrollBoxContent != null) {
                scrollBoxContent.Viewport = BoundingBox;
            }

            Content = content;

            Content.BoundingBox.TopLeft = GetCorrectTopLeftPos();

            if (_contentChanged != null)
                _contentChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// With no content this does nothing and raises no event. Scroll-aware content has its
        /// Viewport set to null before it is dropped.
        /// </summary>
        public void Clear() {
            if (Content == null)
                return;

            // Any drag, coast or spring-back ends while the content is still there to let go of.
            _stateManager.SetState(_stateIdle);

            var scrollBoxContent = Content as IScrollBoxContent;

            if (scrollBoxContent != null) {
                scrollBoxContent.Viewport = null;
            }

            Content = null;

            if (_contentChanged != null)
                _contentChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the settings change here; content that is already placed is not moved. If the box
        /// is idle, the next HandleInput finds the content out of bounds under the new alignment
        /// and springs it back.
        /// </summary>
        public void ConfigureAsVerticalList() {
            ScrollAxis = ScrollAxis.Y;
            HorizentalAlignmentPosition = HorizentalAlignment.Center;
            VerticalAlignmentPosition = VerticalAlignment.Top;
        }

        /// <summary>
        /// position is a point in content pixels from its top-left, and alignment is the fraction
        /// of the viewport where that point should land. Example: viewport at (0,0) sized 100x100,
        /// content 400x1000, position (200,500), alignment (0.5,0.5). The fractions (0.5,0.5) give
        /// a TopLeft of (-200,-500), and the alignment adds (50,50) for (-150,-450), which puts
        /// content point (200,500) at the viewport centre. That is already inside the bounds, so
        /// the final correction leaves it.
        /// </summary>
        public void ScrollToPosition(Vector2 position, Vector2 alignment) {
            if(Content == null)
                return;

            // Stops any drag, coast or return animation so that no state keeps moving the content
            // after the jump.
            _stateManager.SetState(_stateIdle);

            // Values smaller than 0 or larger than 1 is not supported at the moment

            position = position / Content.BoundingBox.Size;

            // A position beyond the content's size is treated as its far edge.
            position = new Vector2(
                MathHelper.Clamp(position.X, 0, 1),
                MathHelper.Clamp(position.Y, 0, 1));

            // An alignment outside 0..1 is clamped to the viewport's edges.
            alignment = new Vector2(
                MathHelper.Clamp(alignment.X, 0, 1),
                MathHelper.Clamp(alignment.Y, 0, 1));

            // Apply positions
            Content.BoundingBox.Left = BoundingBox.Left - position.X*Content.BoundingBox.Width;
            // Both axes move the content back by the fraction of its size; GetCorrectTopLeftPos
            // afterwards pulls any overshoot back inside the bounds.
            Content.BoundingBox.Top = BoundingBox.Top - position.Y*Content.BoundingBox.Height;

            // Apply alignment values
            Content.BoundingBox.TopLeft += alignment*BoundingBox.Size;
            Content.BoundingBox.TopLeft = GetCorrectTopLeftPos();
        }

        /// <summary>
        /// Moves the content by the offset that would bring element's box, where it currently sits,
        /// to the requested edge or centre of the viewport, then corrects the result. Example:
        /// viewport Top 0 and Height 100, element Top 340 and Height 20, Center: the target Top
        /// becomes 40, so the content moves up by 300. Near the content's ends the correction stops
        /// short, so the element may not reach the requested spot.
        /// </summary>
        public void ScrollToElement(IBounded element, HorizentalAlignment horizentalAlignment, VerticalAlignment verticalAlignment) {
            if (Content == null)
                return;

            _stateManager.SetState(_stateIdle);

            // A separate box, so aligning it does not move the element.
            var targetBB = new BoundingBox(element.BoundingBox.Rectangle);

            switch (horizentalAlignment) {
                case HorizentalAlignment.Left:
                    targetBB.Left = BoundingBox.Left;
                    break;
                case HorizentalAlignment.Center:
                    targetBB.CenterX = BoundingBox.CenterX;
                    break;
                case HorizentalAlignment.Right:
                    targetBB.Right = BoundingBox.Right;
                    break;
                // An unknown value throws before the content has moved.
                default:
                    throw new ArgumentOutOfRangeException("horizentalAlignment");
            }

            switch (verticalAlignment)  {
                case VerticalAlignment.Top:
                    targetBB.Top = BoundingBox.Top;
                    break;
                case VerticalAlignment.Center:
                    targetBB.CenterY = BoundingBox.CenterY;
                    break;
                case VerticalAlignment.Bottom:
                    targetBB.Bottom = BoundingBox.Bottom;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("verticalAlignment");
            }

            Content.BoundingBox.TopLeft += targetBB.TopLeft - element.BoundingBox.TopLeft;
            Content.BoundingBox.TopLeft = GetCorrectTopLeftPos();
        }

        /// <summary>
        /// Tests the live content against the viewport; Content must be non-null because its
        /// BoundingBox is read directly.
        /// </summary>
        private bool IsOutOfBoundsHorizentally() {
            return IsOutOfBoundsHorizentally(BoundingBox, Content.BoundingBox, HorizentalAlignmentPosition);
        }

        private bool IsOutOfBoundsVertically() {
            return IsOutOfBoundsVertically(BoundingBox, Content.BoundingBox, VerticalAlignmentPosition);
        }

        /// <summary>
        /// On the X axis, a box no wider than the viewport must sit at the alignment position
        /// within 0.01, and a wider box must cover the viewport's full width. Example with a
        /// viewport spanning 0..100: a 60-wide centred box needs CenterX 50±0.01, and a 300-wide
        /// box needs a Left between -200 and 0. A null box counts as in bounds. Because the box is
        /// a parameter, dragging can test a moved copy before applying the move.
        /// </summary>
        protected bool IsOutOfBoundsHorizentally(BoundingBox boundingBox, BoundingBox containmentArea, HorizentalAlignment horizentalAlignment) {
            if(containmentArea == null)
                return false;

            if (containmentArea.Width <= boundingBox.Width) {
                switch (horizentalAlignment) {
                    case HorizentalAlignment.Left:
                        if (Math.Abs(containmentArea.Left - boundingBox.Left) > 0.01f)
                            return true;
                        return false;
                    case HorizentalAlignment.Center:
                        if (Math.Abs(containmentArea.CenterX - boundingBox.CenterX) > 0.01f)
                            return true;
                        return false;
                    case HorizentalAlignment.Right:
                        if (Math.Abs(containmentArea.Right - boundingBox.Right) > 0.01f)
                            return true;
                        return false;
                    default:
                        // Reached only by an alignment value outside the enum's three named
                        // members.
                        throw new ArgumentOutOfRangeException();
                }
            }

            if (containmentArea.Left > boundingBox.Left || containmentArea.Right < boundingBox.Right)
                return true;

            return false;
        }

        /// <summary>
        /// Applies the horizontal rules to the Y axis, using Top, Bottom, CenterY and
        /// VerticalAlignment.
        /// </summary>
        protected bool IsOutOfBoundsVertically(BoundingBox boundingBox, BoundingBox containmentArea, VerticalAlignment verticalAlignment) {
            if(containmentArea == null)
                return false;

            if (containmentArea.Height <= boundingBox.Height) {
                switch (verticalAlignment) {
                    case VerticalAlignment.Top:
                        if (Math.Abs(containmentArea.Top - boundingBox.Top) > 0.01f)
                            return true;
                        return false;
                    case VerticalAlignment.Center:
                        if (Math.Abs(containmentArea.CenterY - boundingBox.CenterY) > 0.01f)
                            return true;
                        return false;
                    case VerticalAlignment.Bottom:
                        if (Math.Abs(containmentArea.Bottom - boundingBox.Bottom) > 0.01f)
                            return true;
                        return false;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            if (containmentArea.Top > boundingBox.Top || containmentArea.Bottom < boundingBox.Bottom)
                return true;

            return false;
        }

        /// <summary>
        /// Returns, without moving anything, the top-left at which the content passes both bounds
        /// tests; callers assign it or animate toward it. An axis that is already in bounds keeps
        /// its coordinate. Example with a viewport spanning 0..100 and content 300 wide: a Left of
        /// 20 becomes 0, and a Left of -250 (Right 50) has its Right set to 100, which gives a Left
        /// of -200. Content must be non-null.
        /// </summary>
        private Vector2 GetCorrectTopLeftPos() {
            var targetBBox = new BoundingBox(ContentsCombined.Rectangle);

            if (IsOutOfBoundsHorizentally()) {
                if (ContentsCombined.Width <= BoundingBox.Width) {
                    switch (HorizentalAlignmentPosition) {
                        case HorizentalAlignment.Left:
                            targetBBox.Left = BoundingBox.Left;
                            break;
                        case HorizentalAlignment.Center:
                            targetBBox.CenterX = BoundingBox.CenterX;
                            break;
                        case HorizentalAlignment.Right:
                            targetBBox.Right = BoundingBox.Right;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                else {
                    // When the content is wider than the viewport, only one side can show a gap,
                    // so testing the leading edge first is enough.
                    if (ContentsCombined.Left > BoundingBox.Left)
                        targetBBox.Left = BoundingBox.Left;
                    else if (ContentsCombined.Right < BoundingBox.Right)
                        targetBBox.Right = BoundingBox.Right;
                }
            }

            if (IsOutOfBoundsVertically()) {
                if (ContentsCombined.Height <= BoundingBox.Height) {
                    switch (VerticalAlignmentPosition) {
                        case VerticalAlignment.Top:
                            targetBBox.Top = BoundingBox.Top;
                            break;
                        case VerticalAlignment.Center:
                            targetBBox.CenterY = BoundingBox.CenterY;
                            break;
                        case VerticalAlignment.Bottom:
                            targetBBox.Bottom = BoundingBox.Bottom;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                else {
                    if (ContentsCombined.Top > BoundingBox.Top)
                        targetBBox.Top = BoundingBox.Top;
                    else if (ContentsCombined.Bottom < BoundingBox.Bottom)
                        targetBBox.Bottom = BoundingBox.Bottom;
                }
            }

            return targetBBox.TopLeft;
        }

        #region Scroll Box States

        #region IScrollBoxState

        /// <summary>
        /// State reports which of the four is current through ScrollBox.State.
        /// </summary>
        interface IScrollBoxState : IState, IInputHandler {
            ScrollBoxState State { get; }
        }

        #endregion
        
        #region StateDecelerating

        /// <summary>
        /// Coasts the content after a release, using VelocityVector as the pixels moved per
        /// HandleInput call.
        /// </summary>
        class StateDecelerating : IScrollBoxState {
            #region Private Vars

            /// <summary>
            /// Decay rate per second of accumulated coasting time, fed to Math.Exp in HandleInput.
            /// </summary>
            private const float SpeedDecay = 0.25f;

            private readonly ScrollBox _scrollBox;

            private TimeSpan _elapsedTime;

            #endregion

            #region Implementation of IScrollBoxState

            /// <summary>
            /// Dragging sets this on release. A press during coasting leaves it intact, so a quick
            /// follow-up flick can add to it. A coast that stops on its own zeroes it.
            /// </summary>
            public Vector2 VelocityVector { get; set; }

            public ScrollBoxState State { get { return ScrollBoxState.Decelerating; } }

            public StateDecelerating(ScrollBox scrollBox) {
                _scrollBox = scrollBox;
            }

            /// <summary>
            /// A velocity under 1 pixel per call skips coasting and goes straight to the return
            /// state, which goes idle at once if the content is in bounds.
            /// </summary>
            public void Activate(object obj) {
                _scrollBox.InputDetector.Pressed += TouchInputDetectorPressed;

                _elapsedTime = TimeSpan.Zero;

                if (VelocityVector.Length() < 1) {
                    _scrollBox._stateManager.SetState(_scrollBox._stateElasticPosReturn);
                }
            }

            public void Deactivate() {
                _scrollBox.InputDetector.Pressed -= TouchInputDetectorPressed;
            }

            public void HandleInput() {
                if (_scrollBox._stateManager.CurrentState != this)
                    return;

                // The factor uses the total coasting time, not this frame's time, so each call
                // slows the content harder than the last, and the first call multiplies by 1.
                // Example at a steady 0.1 s per call: the factors are 1, e^-0.025 and e^-0.05, so
                // after three calls the velocity is e^-0.075 of its start.
                VelocityVector *= (float)Math.Exp(-SpeedDecay * _elapsedTime.TotalSeconds);

                _scrollBox.ContentsCombined.TopLeft += VelocityVector;

                _elapsedTime += _scrollBox._elapsedGameTime;

                // Coasting ends once the content has moved out of bounds, so the return animates
                // from that overshoot. Content smaller than the viewport leaves its alignment
                // position on the first step, so it stops after one call.
                if (_scrollBox.IsOutOfBoundsHorizentally(_scrollBox.BoundingBox, _scrollBox.ContentsCombined, _scrollBox.HorizentalAlignmentPosition) ||
                    _scrollBox.IsOutOfBoundsVertically(_scrollBox.BoundingBox, _scrollBox.ContentsCombined, _scrollBox.VerticalAlignmentPosition) ||
                    VelocityVector.Length() < 1) {
                    VelocityVector = Vector2.Zero;
                    _scrollBox._stateManager.SetState(_scrollBox._stateElasticPosReturn);
                }
            }

            #endregion

            /// <summary>
            /// A press starts a new drag with that touch, and VelocityVector is kept for a possible
            /// addition on release.
            /// </summary>
            void TouchInputDetectorPressed(object sender, TouchEventArgs e) {
                _scrollBox._stateDragging.TouchID = e.Location.Id;
                _scrollBox._stateManager.SetState(_scrollBox._stateDragging);
            }
        }

        #endregion

        #region StateDragging

        /// <summary>
        /// Moves the content with one tracked touch on each call and turns the last few samples
        /// into a flick velocity on release.
        /// </summary>
        class StateDragging : IScrollBoxState {
            #region Private Vars

            // To calculate final velocity vector we need at least two samples from the user
            private const byte ToucheHistoryBufferSize = 5;
            /// <summary>
            /// Divides any move that would leave the content out of bounds: a 10-pixel drag past
            /// the edge moves the content 4 pixels.
            /// </summary>
            private const float OutOfBoundsDragSlowDownFactor = 2.5f;

            private readonly ScrollBox _scrollBox;

            #endregion

            /// <summary>
            /// Scroll-aware content that still gets input during the drag; ResetContent drops it on
            /// the first move of 2 pixels or more, or on release.
            /// </summary>
            private IScrollBoxContent _content;

            #region Implementation of IScrollBoxState

            /// <summary>
            /// Id of the touch being followed; the state that switches here sets it before Activate
            /// looks it up.
            /// </summary>
            public int TouchID { get; set; }

            public ScrollBoxState State { get { return ScrollBoxState.Dragging; } }

            #endregion

            private class TouchData {
                #region Implementation of TouchData

                public Vector2 Position { get; private set; }

                public TimeSpan ElapsedTime { get; private set; }

                #endregion

                public TouchData(Vector2 position, TimeSpan elapsedTime) {
                    Position = position;
                    ElapsedTime = elapsedTime;
                }
            }

            /// <summary>
            /// Most recent touch samples, oldest first, capped by AddNewTouchToHistory.
            /// </summary>
            readonly List<TouchData> _touchHistory = new List<TouchData>(ToucheHistoryBufferSize);

            /// <summary>
            /// When the current drag began; a drag under 150 ms counts as a quick flick on release.
            /// </summary>
            private DateTime _stateStartTime = DateTime.UtcNow;

            public StateDragging(ScrollBox scrollBox) {
                _scrollBox = scrollBox;
            }

            /// <summary>
            /// Content that is out of bounds is snapped to its corrected position first, so the
            /// drag starts inside the bounds. If no current touch matches TouchID, the history
            /// starts empty and the first sample in HandleInput only seeds it.
            /// </summary>
            public void Activate(object obj) {
                if(_scrollBox.Content == null)
                    return;

                _content = _scrollBox.Content as IScrollBoxContent;

                _stateStartTime = DateTime.UtcNow;

                if (_scrollBox.IsOutOfBoundsHorizentally() || _scrollBox.IsOutOfBoundsVertically()) {
                    _scrollBox.ContentsCombined.TopLeft = _scrollBox.GetCorrectTopLeftPos();
                }

                foreach (var touch in _scrollBox._inputManager.CurrentTouchState) {
                    if (touch.Id == TouchID) {
                        AddNewTouchToHistory(touch.Position, TimeSpan.Zero);

                        break;
                    }
                }
            }

            public void Deactivate() {
                _touchHistory.Clear();
            }

            /// <summary>
            /// While the tracked touch is Pressed or Moved, the content moves by the change between
            /// the last two samples. When the touch is released or missing, the averaged flick
            /// velocity is handed to Decelerating.
            /// </summary>
            public void HandleInput() {
                bool noTouchInputHasBeenFound = true;

                if(_content != null) {
                    _content.HandleInput();
                }

                foreach (var touch in _scrollBox._inputManager.CurrentTouchState) {
                    if (touch.Id == TouchID) {
                        // Any other touch state, such as Released, leaves noTouchInputHasBeenFound
                        // true, which ends the drag below.
                        if (touch.State != TouchLocationState.Pressed && touch.State != TouchLocationState.Moved)
                            break;

                        _scrollBox._inputManager.SetInputHandled();

                        noTouchInputHasBeenFound = false;

                        AddNewTouchToHistory(touch.Position, _scrollBox._elapsedGameTime);

                        // With a single sample there is no movement yet, and the drag stays
                        // active.
                        if (_touchHistory.Count <= 1) {
                            break;
                        }

                        Vector2 velocityVector = _touchHistory.Last().Position - _touchHistory[_touchHistory.Count - 2].Position;

                        if(_scrollBox.ScrollAxis == ScrollAxis.X) {
                            velocityVector.Y = 0;
                        } else if (_scrollBox.ScrollAxis == ScrollAxis.Y) {
                            velocityVector.X = 0;
                        }

                        // The move is tried on a copy so that the bounds test sees where the
                        // content would end up.
                        var potentialBBox = new BoundingBox(_scrollBox.ContentsCombined.Rectangle);

                        potentialBBox.TopLeft += velocityVector;

                        if (_scrollBox.IsOutOfBoundsHorizentally(_scrollBox.BoundingBox, potentialBBox, _scrollBox.HorizentalAlignmentPosition) ||
                            _scrollBox.IsOutOfBoundsVertically(_scrollBox.BoundingBox, potentialBBox, _scrollBox.VerticalAlignmentPosition)) {

                            velocityVector /= OutOfBoundsDragSlowDownFactor;
                        }

                        // A move of 2 pixels or more in one call counts as scrolling, so the
                        // content's own input detector is reset and the content gets no more input
                        // during this drag.
                        if ((_content != null) && velocityVector.Length() >= 2) {
                            ResetContent();
                        }

                        _scrollBox.ContentsCombined.TopLeft += velocityVector;

                        break;
                    }
                }

                if (noTouchInputHasBeenFound) {
                    // The deltas sum to the last position minus the first, divided by the sample
                    // count rather than the number of deltas. Example with 5 samples at x 0, 10,
                    // 20, 30, 40: the sum is 40, so the velocity is 8 pixels per call.
                    if (_touchHistory.Count > 1) {
                        var finalVelocityVector = new Vector2();

                        for (int i = _touchHistory.Count - 1; i >= 1; i--) {
                            finalVelocityVector += _touchHistory[i].Position - _touchHistory[i - 1].Position;
                        }

                        finalVelocityVector /= (float)_touchHistory.Count;

                        if (_scrollBox.ScrollAxis == ScrollAxis.X) {
                            finalVelocityVector.Y = 0;
                        }
                        else if (_scrollBox.ScrollAxis == ScrollAxis.Y) {
                            finalVelocityVector.X = 0;
                        }

                        if (_scrollBox.IsOutOfBoundsHorizentally() || _scrollBox.IsOutOfBoundsVertically()) {
                            finalVelocityVector /= OutOfBoundsDragSlowDownFactor;
                        }

                        // A drag under 150 ms whose velocity matches the interrupted coast in sign
                        // on both axes adds to that coast, so repeated quick flicks speed up.
                        // Otherwise the new velocity replaces it. A coast that ended on its own
                        // left zero, and a zero sign matches only a zero component.
                        if (DateTime.UtcNow - _stateStartTime < TimeSpan.FromMilliseconds(150) &&
                            Math.Sign(_scrollBox._stateDecelerating.VelocityVector.X) == Math.Sign(finalVelocityVector.X) &&
                            Math.Sign(_scrollBox._stateDecelerating.VelocityVector.Y) == Math.Sign(finalVelocityVector.Y)) {

                            _scrollBox._stateDecelerating.VelocityVector += finalVelocityVector;
                        } else {
                            _scrollBox._stateDecelerating.VelocityVector = finalVelocityVector;
                        }
                    }

                    ResetContent();
                    _scrollBox._stateManager.SetState(_scrollBox._stateDecelerating);
                }
            }

            /// <summary>
            /// Tells the content to drop any press it was tracking, and stops forwarding input to
            /// it for the rest of the drag.
            /// </summary>
            void ResetContent() {
                if (_content != null) {
                    _content.ResetInputDetector();
                    _content = null;
                }
            }

            /// <summary>
            /// Drops the oldest samples beyond five, so the flick velocity reflects only the end of
            /// the drag.
            /// </summary>
            void AddNewTouchToHistory(Vector2 position, TimeSpan elapsedTime) {
                _touchHistory.Add(new TouchData(position, elapsedTime));
                while (_touchHistory.Count > ToucheHistoryBufferSize) {
                    _touchHistory.RemoveAt(0);
                }
            }
        }

        #endregion

        #region StateElasticPosReturn

        /// <summary>
        /// Animates out-of-bounds content back to its corrected position and then goes idle;
        /// content already in bounds goes idle at once.
        /// </summary>
        class StateElasticPosReturn : IScrollBoxState {
            #region Private Vars

            private readonly ScrollBox scrollBox;

            #endregion

            /// <summary>
            /// Runs the return animation; the Clear in Deactivate drops an unfinished one so that
            /// it stops moving the content after this state is left.
            /// </summary>
            private readonly ModifiersManager modifiersManager = new ModifiersManager();

            /// <summary>
            /// Target of the current animation; the press and resize handlers jump straight to it
            /// before leaving this state.
            /// </summary>
            Vector2 finalTopLeftPos = Vector2.Zero;

            #region Implementation of IScrollBoxState

            public ScrollBoxState State { get { return ScrollBoxState.ElasticPosReturn; } }

            #endregion

            public StateElasticPosReturn(ScrollBox scrollBox) {
                this.scrollBox = scrollBox;
            }

            public void Activate(object obj) {
                scrollBox.InputDetector.Pressed += TouchInputDetectorPressed;
                scrollBox.BoundingBox.SizeChanged += BoundingBoxSizeChanged;
                // Subscribed on the content's current box; SetContent and Clear leave this state
                // before the content goes, so Deactivate unsubscribes from this same box.
                scrollBox.ContentsCombined.SizeChanged += BoundingBoxSizeChanged;

                if (scrollBox.IsOutOfBoundsHorizentally() || scrollBox.IsOutOfBoundsVertically()) {
                    finalTopLeftPos = scrollBox.GetCorrectTopLeftPos();

                    // Moves the content by the remaining offset over 150 ms along the engine's
                    // XSquareRootCurve.
                    var translationModifier = new TranslationModifier(scrollBox.ContentsCombined,
                        finalTopLeftPos - scrollBox.ContentsCombined.TopLeft, TimeSpan.FromMilliseconds(150)) {
                            InterpolationFunction = GlobalEngine.Helpers.MathHelper.XSquareRootCurve
                        };

                    // In the normal case, the end of the animation is what ends this state.
                    translationModifier.Finished += (sender, eventArgs) => scrollBox._stateManager.SetState(scrollBox._stateIdle);

                    modifiersManager.AddComEffect(translationModifier);
                } else {
                    scrollBox._stateManager.SetState(scrollBox._stateIdle);
                }
            }

            public void Deactivate() {
                scrollBox.InputDetector.Pressed -= TouchInputDetectorPressed;
                scrollBox.BoundingBox.SizeChanged -= BoundingBoxSizeChanged;
                scrollBox.ContentsCombined.SizeChanged -= BoundingBoxSizeChanged;

                modifiersManager.Clear();
            }

            public void HandleInput() {
                // Advances the animation by the last stored frame time.
                modifiersManager.Update(scrollBox._elapsedGameTime);
            }

            /// <summary>
            /// A resize of the viewport or the content ends the animation early: the content jumps
            /// to the target and the state goes idle. Idle's next HandleInput catches a target that
            /// no longer fits and starts a new return.
            /// </summary>
            void BoundingBoxSizeChanged(object sender, EventArgs e) {
                scrollBox.ContentsCombined.TopLeft = finalTopLeftPos;
                scrollBox._stateManager.SetState(scrollBox._stateIdle);
            }

            /// <summary>
            /// Finishes the return instantly so the drag starts from the corrected position.
            /// </summary>
            void TouchInputDetectorPressed(object sender, TouchEventArgs e) {
                scrollBox.ContentsCombined.TopLeft = finalTopLeftPos;
                scrollBox._stateDragging.TouchID = e.Location.Id;
                scrollBox._stateManager.SetState(scrollBox._stateDragging);
            }
        }

        #endregion

        #region StateIdle

        /// <summary>
        /// Resting state: passes input to scroll-aware content and watches for presses, viewport
        /// resizes and content that has gone out of bounds.
        /// </summary>
        class StateIdle : IScrollBoxState {
            #region Private Vars

            private readonly ScrollBox _scrollBox;

            #endregion

            #region Implementation of IScrollBoxState

            public ScrollBoxState State { get { return ScrollBoxState.Idle; } }

            #endregion

            public StateIdle(ScrollBox scrollBox) {
                _scrollBox = scrollBox;
            }

            public void Activate(object obj) {
                _scrollBox.BoundingBox.SizeChanged += BoundingBoxOnSizeChanged;
                _scrollBox.InputDetector.Pressed += InputDetectorOnPressed;
            }

            public void Deactivate() {
                _scrollBox.BoundingBox.SizeChanged -= BoundingBoxOnSizeChanged;
                _scrollBox.InputDetector.Pressed -= InputDetectorOnPressed;
            }

            /// <summary>
            /// Scroll-aware content gets input here, and in Dragging only until the drag moves;
            /// other content gets no input from the scroll box.
            /// </summary>
            public void HandleInput() {
                if (_scrollBox.Content == null)
                    return;

                var scrollBoxContent = _scrollBox.Content as IScrollBoxContent;

                if (scrollBoxContent != null) {
                    scrollBoxContent.HandleInput();
                }

                // Catches content put out of bounds outside the states, for example by a content
                // resize or an alignment change, and starts the return animation.
                if (_scrollBox.IsOutOfBoundsHorizentally() || _scrollBox.IsOutOfBoundsVertically()) {
                    _scrollBox._stateManager.SetState(_scrollBox._stateElasticPosReturn);
                }
            }

            /// <summary>
            /// Re-aligns the content at once when the viewport changes size, with no animation.
            /// </summary>
            private void BoundingBoxOnSizeChanged(object sender, EventArgs eventArgs) {
                if (_scrollBox.Content == null)
                    return;

                _scrollBox.Content.BoundingBox.TopLeft = _scrollBox.GetCorrectTopLeftPos();
            }

            /// <summary>
            /// Without content no drag starts, because Dragging needs content to move.
            /// </summary>
            void InputDetectorOnPressed(object sender, TouchEventArgs touchEventArgs) {
                if (_scrollBox.Content == null)
                    return;

                _scrollBox._stateDragging.TouchID = touchEventArgs.Location.Id;
                _scrollBox._stateManager.SetState(_scrollBox._stateDragging);
            }
        }

        #endregion

        #endregion
    }
}
