/*
 * Slides components horizontally through a fixed draw area, one active at a time. TransitionIn
 * makes the given component active, parks it one area width right of the area's center, and
 * demotes any previous active component to outgoing. Each Update adds elapsed time, maps the
 * elapsed fraction through MathHelper.SigmoidCurve to a distance, and shifts both components left
 * by that same distance. When the fraction reaches 1, the active component snaps to the center,
 * the outgoing one is dropped and TransitionEnded is raised. Input reaches only the active
 * component, and only when no transition is running.
 */
using System;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using GlobalEngine.Helpers;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using MathHelper = GlobalEngine.Helpers.MathHelper;

namespace GlobalEngine.UI
{
    public class SerialTransitioner : IComponent
    {
        public event EventHandler TransitionStarted;
        public event EventHandler TransitionEnded;
        public BoundingBox BoundingBox { get; private set; }

        public bool Transitioning { get; private set; }
        public IComponent ComActive { get; private set; }
        public IComponent ComOutgoing { get; private set; }

        /// <summary>
        /// Start center X of the incoming component. For example, an area with Left 0 and Width 100
        /// gives Right 100 + 50 = 150, and the distance to travel is 150 - 50 = 100.
        /// </summary>
        private float _activeComInitPosCenter;
        private float _activeComDistToTravel;
        private TimeSpan _transitionTotalLength;
        private TimeSpan _elapsedTransitionTime;

        public SerialTransitioner(RectangleF drawArea)
        {
            BoundingBox = new BoundingBox(drawArea);
        }

        public virtual void Update(TimeSpan elapsedGameTime)
        {
            // Children are updated even when idle, so their own animations keep running.
            if (ComActive != null)
                ComActive.Update(elapsedGameTime);
            if (ComOutgoing != null)
                ComOutgoing.Update(elapsedGameTime);

            if (!Transitioning)
                return;

            _elapsedTransitionTime += elapsedGameTime;
            // Fraction of the transition already elapsed; it can pass 1 when the last frame
            // overshoots the duration.
            var t = _elapsedTransitionTime.TotalMilliseconds/_transitionTotalLength.TotalMilliseconds;

            // Snapping to the exact center removes any overshoot from the final frame, and
            // clearing ComOutgoing stops it being updated or drawn.
            if (t >= 1)
            {
                if (ComActive != null)
                    ComActive.BoundingBox.Center = BoundingBox.Center;
                ComOutgoing = null;
                Transitioning = false;
                if (TransitionEnded != null)
                    TransitionEnded(this, null);
                return;
            }

            // Both components move by the same dist, so they stay one width apart. For example,
            // with distance 100 and dist 50, the incoming center is at 150 - 50 = 100 and the
            // outgoing center is at 50 - 50 = 0.
            var dist = MathHelper.SigmoidCurve(0, _activeComDistToTravel, (float) t);


            if (ComActive != null)
                ComActive.BoundingBox.Center = new Vector2(_activeComInitPosCenter - dist,
                                                                BoundingBox.CenterY);

            if (ComOutgoing != null)
                ComOutgoing.BoundingBox.Center = new Vector2(BoundingBox.CenterX - dist,
                                                              BoundingBox.Center.Y);
        }

        public virtual void Draw(Color tint)
        {
            if (ComActive != null)
                ComActive.Draw(tint);
            if (ComOutgoing != null)
                ComOutgoing.Draw(tint);
        }

        public void HandleInput()
        {
            // Input is blocked while components are moving, so the sliding component cannot be
            // clicked.
            if (Transitioning)
                return;

            if (ComActive is IInputHandler)
                ((IInputHandler)ComActive).HandleInput();
        }

        public void TransitionIn(IComponent component, TimeSpan transitionDuration)
        {
            // Only one transition may run at a time; component must be non-null because its
            // BoundingBox is set below.
            if (Transitioning)
                throw new Exception("Cannot transition while already transitioning");

            Transitioning = true;
            if (TransitionStarted != null)
                TransitionStarted(this, null);

            if (ComActive != null)
                ComOutgoing = ComActive;

            ComActive = component;
            _elapsedTransitionTime = TimeSpan.Zero;
            _transitionTotalLength = transitionDuration;

            _activeComInitPosCenter = BoundingBox.Right + BoundingBox.Width/2;
            _activeComDistToTravel = _activeComInitPosCenter - BoundingBox.CenterX;

            // Positioning now, before the first Update, keeps the first frame from drawing the
            // newcomer at a stale position.
            ComActive.BoundingBox.Center = new Vector2(_activeComInitPosCenter,
                                                        BoundingBox.CenterY); // set correct initial pos
        }
    }
}
