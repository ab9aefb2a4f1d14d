/*
 * Drives one screen's life on the stack. Each frame ScreenManager calls Update with whether
 * another screen has focus or covers this one. Update moves TransitionPosition toward 0 to show
 * the screen or toward 1 to hide it, and sets State from where the transition stands. Exit either
 * removes the screen at once or sets a flag so that Update animates it out and then asks
 * ScreenManager to remove it. OnAdded and OnRemoved, called by ScreenManager around stack changes,
 * reset the transition and exiting state, so a screen can be added again.
 */
using System;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace GlobalEngine.ScreenUtils
{
    /// <summary>
    /// One layer of the screen stack. A screen animates in when added, is Active while on top,
    /// Inactive while another screen has focus, Hidden while covered by a screen that is not a
    /// popup, and animates out on Exit before it leaves the stack.
    /// </summary>
    public abstract class Screen : IBounded
    {
        /// <summary>
        /// Starts Hidden; OnAdded moves it to AnimationIn.
        /// </summary>
        private ScreenState _state = ScreenState.Hidden;
        /// <summary>
        /// Set by an animated Exit and cleared by OnAdded and OnRemoved.
        /// </summary>
        private bool _isExiting;
        /// <summary>
        /// Read by OnRemoved to decide whether the screen becomes disposed.
        /// </summary>
        private bool _disposeOnRemove;

        public BoundingBox BoundingBox { get; private set; }
        public bool IsPopup { get; protected set; }
        public bool IsDisposed { get; private set; }
        public Engine Engine { get; private set; }
        public ScreenManager ScreenManager { get; private set; }
        public SpriteBatch SpriteBatch { get; private set; }
        public ISpriteBatchManager SpriteBatchManager { get; private set; }

        public TimeSpan TransitionOnTime { get; protected set; }
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 0 when fully shown, 1 when fully transitioned off.
        /// </summary>
        public float TransitionPosition { get; private set; }

        public ScreenState State
        {
            get { return _state; }
            private set
            {
                // The event fires only on a real change, so Update can assign State every frame
                // without raising StateChanged again and again.
                if (_state == value) return;
                var oldState = _state;
                _state = value;
                if (StateChanged != null) StateChanged(this, new ScreenStateChangedEventArgs(oldState, value));
            }
        }

        public event EventHandler<ScreenStateChangedEventArgs> StateChanged;
        public event EventHandler Activated;
        public event EventHandler Deactivated;
        public event EventHandler AddedToScreenStack;
        public event EventHandler RemovedFromScreenStack;

        protected Screen(Engine engine, object obj)
        {
            Engine = engine;
            ScreenManager = engine.ScreenManager;
            SpriteBatch = engine.SpriteBatch;
            SpriteBatchManager = engine.SpriteBatchManager;
            BoundingBox = new BoundingBox(0, 0, engine.ScreenSize.X, engine.ScreenSize.Y);
            TransitionOnTime = TimeSpan.FromMilliseconds(250);
            TransitionOffTime = TimeSpan.FromMilliseconds(250);
            // 1 means fully transitioned off, so a new screen starts hidden and fades in.
            TransitionPosition = 1;
        }

        public virtual void Update(TimeSpan elapsedGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (_isExiting)
            {
                State = ScreenState.AnimationOut;
                // Once the off transition reaches 1, the screen leaves the stack; RemoveScreen
                // calls OnRemoved, which sets Hidden and applies the dispose choice.
                if (!UpdateTransition(elapsedGameTime, TransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                // A covered screen is AnimationOut while the transition runs and becomes Hidden
                // when it reaches 1, which ScreenManager.Draw skips.
                State = UpdateTransition(elapsedGameTime, TransitionOffTime, 1) ? ScreenState.AnimationOut : ScreenState.Hidden;
            }
            else
            {
                // Toward 0 the screen is AnimationIn; once there it is Active, unless a screen
                // above it or the app being in the background holds focus.
                State = UpdateTransition(elapsedGameTime, TransitionOnTime, -1)
                    ? ScreenState.AnimationIn
                    : otherScreenHasFocus ? ScreenState.Inactive : ScreenState.Active;
            }
        }

        public abstract void Draw(Color tint);

        public abstract void HandleInput();

        /// <summary>
        /// Darkens the screen by how far it is transitioned off.
        /// </summary>
        public void DrawFade()
        {
            DrawFade(Color.Black);
        }

        public void DrawFade(Color color)
        {
            // A fully shown screen has nothing to darken.
            if (TransitionPosition <= 0)
                return;

            var area = BoundingBox.Rectangle;
            // The colour multiplied by TransitionPosition scales its alpha, so at 0.5 a black fade
            // is half opaque; sizes are rounded up so a fractional box is fully covered.
            SpriteBatch.Draw(VisualHelper.Instance.GetTexture2D(),
                new Rectangle((int)area.X, (int)area.Y, (int)Math.Ceiling(area.Width), (int)Math.Ceiling(area.Height)),
                color * TransitionPosition);
        }

        /// <summary>
        /// Takes the screen off the stack, after its transition when animate is set. A screen
        /// exited without dispose can be added to the stack again.
        /// </summary>
        public void Exit(bool dispose, bool animate)
        {
            _disposeOnRemove = dispose;
            // With no off time there is nothing to animate, so the screen is removed at once.
            if (animate && TransitionOffTime > TimeSpan.Zero)
                _isExiting = true;
            else
                ScreenManager.RemoveScreen(this);
        }

        internal void OnAdded()
        {
            _isExiting = false;
            _disposeOnRemove = false;
            // Resetting to fully off makes a re-added screen animate in from the start.
            TransitionPosition = 1;
            State = ScreenState.AnimationIn;
            if (AddedToScreenStack != null) AddedToScreenStack(this, EventArgs.Empty);
        }

        internal void OnRemoved()
        {
            _isExiting = false;
            State = ScreenState.Hidden;
            if (_disposeOnRemove) IsDisposed = true;
            if (RemovedFromScreenStack != null) RemovedFromScreenStack(this, EventArgs.Empty);
        }

        internal void OnActivated()
        {
            if (Activated != null) Activated(this, EventArgs.Empty);
        }

        internal void OnDeactivated()
        {
            if (Deactivated != null) Deactivated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Moves the transition one step; true while it is still under way.
        /// </summary>
        private bool UpdateTransition(TimeSpan elapsedGameTime, TimeSpan time, int direction)
        {
            // A zero duration finishes in one step; otherwise the step is the elapsed share of the
            // duration, so 16 ms of 250 ms moves 0.064.
            var delta = time == TimeSpan.Zero ? 1 : (float)(elapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            TransitionPosition += delta * direction;

            // At 0.9 with direction 1 and a step of 0.2, the position reaches 1.1, is clamped to
            // 1, and false is returned.
            if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = Math.Max(0, Math.Min(1, TransitionPosition));
                return false;
            }
            return true;
        }
    }
}
