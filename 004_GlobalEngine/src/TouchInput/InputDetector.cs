/*
 * Tracks one finger's press on a bounded area and turns it into Pressed, Released, Clicked,
 * Dragged and LostFocus events, using a two-state machine held in _stateManager. The idle state
 * scans the InputManager's current touches for a new press inside BoundingBox. It records that
 * finger's id and switches to the down state, which follows the finger, raises events as it
 * leaves, re-enters or lifts, and returns to idle. Both states use the InputManager's handled
 * flag, so InputManager.Update must run before HandleInput each frame. Events are raised with
 * Source as sender.
 */
using System;
using GlobalEngine.Base;
using Microsoft.Xna.Framework.Input.Touch;

namespace GlobalEngine.TouchInput
{
    public partial class InputDetector : IBounded
    {
        /// <summary>
        /// Starts false, so the constructor's assignment of true passes the setter's change check.
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// Both states are created once per detector and compared by reference in Press, Release
        /// and the states' own checks to tell which one is current.
        /// </summary>
        private readonly StateIdle _stateIdle;
        private readonly StateDown _stateDown;

        /// <summary>
        /// Initializes a new instance of the <see cref="InputDetector"/> class.
        /// </summary>
        public InputDetector(IBounded host, InputManager inputManager)
            : this(host, inputManager, host)
        {
        }

        /// <summary>
        /// Holds whichever of _stateIdle or _stateDown is current; HandleInput forwards to it.
        /// </summary>
        private readonly StateManager<IInputState> _stateManager = new StateManager<IInputState>();

        /// <summary>
        /// Initializes a new instance of the <see cref="InputDetector"/> class.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="inputManager">The input manager.</param>
        /// <param name="source">The source.</param>
        public InputDetector(IBounded host, InputManager inputManager, IBounded source)
        {
            InputManager = inputManager;
            Host = host;
            // Host supplies the hit-test box, while Source is only the sender of raised events;
            // the two-argument constructor passes the host for both.
            Source = source;

            _stateIdle = new StateIdle(this);
            _stateDown = new StateDown(this);

            // A new detector begins idle, waiting for a press.
            _stateManager.SetState(_stateIdle);

            IsEnabled = true;
        }

        /// <summary>
        /// Gets the bounding box.
        /// </summary>
        /// <value>The bounding box.</value>
        public BoundingBox BoundingBox
        {
            // The host's box is read at each call, so moving or resizing the host moves the touch
            // area.
            get { return Host.BoundingBox; }
        }

        /// <summary>
        /// Gets the host.
        /// </summary>
        /// <value>The host.</value>
        public IBounded Host { get; private set; }

        /// <summary>
        /// Gets the source.
        /// </summary>
        /// <value>The source.</value>
        public IBounded Source { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is pressed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is pressed; otherwise, <c>false</c>.
        /// </value>
        public bool IsPressed
        {
            // Reads the down state's own flag. Moving out of the box clears it while the finger
            // stays tracked, and Deactivate clears it too.
            get { return _stateDown.IsPressed; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;

                    // Disabling drops any press in progress by forcing the idle state.
                    if (!_isEnabled)
                    {
                        Release();
                    }

                    if (EnabledChanged != null )
                    {
                        // Handlers receive null rather than EventArgs.Empty.
                        EnabledChanged(this, null);
                    }
                }
            }
        }

        public event EventHandler EnabledChanged;

        /// <summary>
        /// Id of the touch the down state follows, set by the idle state or by Press.
        /// </summary>
        public int PressedFingerId { get; private set; }

        /// <summary>
        /// When false, the idle scan stops at the first touch that doesn't start a press inside the
        /// box, so only leading touches can press it; when true every touch is checked.
        /// </summary>
        public bool PollAllFingers { get; set; }

        /// <summary>
        /// Lets the idle state look for a press even after another handler called SetInputHandled
        /// this frame.
        /// </summary>
        public bool IgnoreIsHandled { get; set; }

        public event EventHandler<GestureEventArgs> Dragged;
        public event EventHandler<TouchEventArgs> Pressed;
        public event EventHandler<TouchEventArgs> Clicked;

        public event EventHandler Released;

        public event EventHandler LostFocus;

        public InputManager InputManager { get; private set; }

        public void HandleInput()
        {
            // A disabled detector does nothing at all; disabling has already moved it to idle.
            if (IsEnabled)
            {
                _stateManager.CurrentState.HandleInput();
            }
        }

        public void Press(int fingerId)
        {
            // Calling Press while already down keeps the existing finger id instead of switching
            // fingers.
            if (_stateManager.CurrentState != _stateDown)
            {
                PressedFingerId = fingerId;
                _stateManager.SetState(_stateDown);
            }
        }

        /// <summary>
        /// Raises Clicked directly, without changing state.
        /// </summary>
        public void Click(TouchLocation touchLocation)
        {
            InvokeClicked(touchLocation);
        }

        /// <summary>
        /// Forces idle from the down state and does nothing when already idle.
        /// </summary>
        public void Release()
        {
            if (_stateManager.CurrentState != _stateIdle)
            {
                _stateManager.SetState(_stateIdle);
            }
        }

        /// <summary>
        /// The Invoke methods pass Source, not this detector, as sender, and skip raising when
        /// there are no handlers.
        /// </summary>
        private void InvokePressed(TouchLocation touchLocation)
        {
            if (Pressed != null)
            {
                Pressed(Source, new TouchEventArgs(touchLocation));
            }
        }

        /// <summary>
        /// Released handlers receive null event args.
        /// </summary>
        private void InvokeReleased()
        {
            if (Released != null)
            {
                Released(Source, null);
            }
        }

        private void InvokeClicked(TouchLocation touchLocation)
        {
            if (Clicked != null)
            {
                Clicked(Source, new TouchEventArgs(touchLocation));
            }
        }

        private void InvokeDragged(GestureSample gesture)
        {
            if (Dragged != null)
            {
                Dragged(Source, new GestureEventArgs(gesture));
            }
        }

        private void InvokeLostFocus()
        {
            if (LostFocus != null)
            {
                LostFocus(Source, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Follows the finger in PressedFingerId until it lifts or disappears. IsPressed says
        /// whether that finger is currently inside the box, which can change while this state stays
        /// current.
        /// </summary>
        private class StateDown : IInputState
        {
            private readonly InputDetector _inputDetector;

            /// <summary>
            /// Gets or sets a value indicating whether this instance is pressed.
            /// </summary>
            /// <value><c>true</c> if this instance is pressed; otherwise, <c>false</c>.</value>
            public bool IsPressed { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="StateDown"/> class.
            /// </summary>
            public StateDown(InputDetector inputDetector)
            {
                _inputDetector = inputDetector;
            }

            public void Activate(object obj)
            {
                IsPressed = true;
                // Claiming the frame's input stops idle detectors handled later in this frame,
                // unless they set IgnoreIsHandled, from taking the same touch.
                _inputDetector.InputManager.SetInputHandled();

                // Fire pressed event with start point
                foreach (var touchLocation in _inputDetector.InputManager.CurrentTouchState)
                {
                    // Pressed fires with the touch that started the press. If that id is not in
                    // CurrentTouchState, no Pressed is raised here.
                    if (touchLocation.Id == _inputDetector.PressedFingerId)
                    {
                        _inputDetector.InvokePressed(touchLocation);
                        break;
                    }
                }

                // Runs the per-frame handling at once, so a drag or lift already present in this
                // frame is processed.
                HandleInput();
            }

            public void Deactivate()
            {
                // Clears the flag and raises Released whether or not the finger was still inside
                // the box.
                IsPressed = false;
                _inputDetector.InvokeReleased();
            }

            public void HandleInput()
            {
                // Marks the frame handled on every update while down, so one held press keeps
                // blocking idle detectors each frame.
                _inputDetector.InputManager.SetInputHandled();

                // Handle gesture input
                foreach (var gesture in _inputDetector.InputManager.Gestures)
                {
                    // Only the first FreeDrag gesture of the frame is forwarded.
                    if (gesture.GestureType == GestureType.FreeDrag)
                    {
                        _inputDetector.InvokeDragged(gesture);
                        break;
                    }
                }



                // A Dragged handler may call Release or Press; if the state changed, stop rather
                // than act for a state that is no longer current.
                if (_inputDetector._stateManager.CurrentState != this)
                {
                    return;
                }


                // Handle the touch input
                TouchLocation? location = null;
                // Finds this frame's entry for the tracked finger; it stays null if the finger no
                // longer appears.
                foreach (var touchLocation in _inputDetector.InputManager.CurrentTouchState)
                {
                    if (touchLocation.Id == _inputDetector.PressedFingerId)
                    {
                        location = touchLocation;
                        break;
                    }

                }

                // An entry whose state is Pressed, from the same frame as the press, matches
                // neither branch below and changes nothing.
                if (location.HasValue)
                {
                    var tl = location.Value;
                    // Moved toggles IsPressed as the finger crosses the box edge without leaving
                    // this state. For example, finger 3 pressed inside moves out (Released,
                    // IsPressed false), then back in (Pressed, IsPressed true).
                    if (tl.State == TouchLocationState.Moved)
                    {
                        if (IsPressed && !_inputDetector.BoundingBox.PointIsWithin(tl.Position))
                        {
                            IsPressed = false;
                            _inputDetector.InvokeReleased();
                        }
                        else if (!IsPressed && _inputDetector.BoundingBox.PointIsWithin(tl.Position))
                        {
                            IsPressed = true;
                            _inputDetector.InvokePressed(tl);
                        }
                    }
                    else if (tl.State == TouchLocationState.Released)
                    {
                        // Lifting inside the box is a click. Lifting outside after sliding out
                        // gives no Clicked, but still LostFocus and a return to idle.
                        if (IsPressed)
                        {
                            _inputDetector.InvokeClicked(tl);
                        }

                        // Change state
                        if (_inputDetector._stateManager.CurrentState != this)
                        {
                            return;
                        }

                        _inputDetector.InvokeLostFocus();

                        // Change state
                        if (_inputDetector._stateManager.CurrentState != this)
                        {
                            return;
                        }

                        _inputDetector._stateManager.SetState(_inputDetector._stateIdle);
                    }
                }
                else
                {
                    // The tracked finger is gone from the touch collection, so the press ends
                    // without a click.
                    _inputDetector.InvokeLostFocus();

                    // Change state
                    if (_inputDetector._stateManager.CurrentState != this)
                    {
                        return;
                    }

                    _inputDetector._stateManager.SetState(_inputDetector._stateIdle);
                }
            }
        }

        /// <summary>
        /// Waits for a new press; its Activate and Deactivate do nothing.
        /// </summary>
        private class StateIdle : IInputState
        {
            private readonly InputDetector _inputDetector;

            /// <summary>
            /// Initializes a new instance of the <see cref="StateIdle"/> class.
            /// </summary>
            /// <param name="inputDetector">The input detector.</param>
            public StateIdle(InputDetector inputDetector)
            {
                _inputDetector = inputDetector;
            }

            public void Activate(object obj)
            {
            }

            public void Deactivate()
            {
            }

            public void HandleInput()
            {
                // Skipped when an earlier handler already claimed this frame's input, unless
                // IgnoreIsHandled is set.
                if (!_inputDetector.InputManager.IsHandeled || _inputDetector.IgnoreIsHandled)
                {
                    foreach (var touchLocation in _inputDetector.InputManager.CurrentTouchState)
                    {
                        // A press needs a touch in Pressed state that lies inside the box; a
                        // finger that slides in while in Moved state does not count.
                        if (touchLocation.State == TouchLocationState.Pressed &&
                            _inputDetector.BoundingBox.PointIsWithin(touchLocation.Position))
                        {
                            // The scan continues after a match, so a later touch that also matches
                            // overwrites PressedFingerId.
                            _inputDetector.PressedFingerId = touchLocation.Id;

                            _inputDetector._stateManager.SetState(_inputDetector._stateDown);
                        }
                        else if (!_inputDetector.PollAllFingers)
                        {
                            break;
                        }
                    }
                }
            }
        }
    }
}
