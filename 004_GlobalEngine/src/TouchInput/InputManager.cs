/*
 * Gathers one frame of touch input. Update clears the per-frame handled markers and gestures,
 * keeps the previous snapshot, reads the touch panel and drains the queued gestures. Handlers
 * called after Update read CurrentTouchState and Gestures and call SetInputHandled to tell later
 * handlers the input was taken; that mark lasts until the next Update.
 */
using System;
using System.Collections.Generic;
using GlobalEngine.Base;
using Microsoft.Xna.Framework.Input.Touch;

namespace GlobalEngine.TouchInput
{
    public class InputManager : IUpdateable
    {
        /// <summary>
        /// Reset by each Update; InputDetector's idle state skips input while it is true.
        /// </summary>
        public bool IsHandeled { get; private set; }

        public TouchCollection CurrentTouchState { get; protected set; }
        public  TouchCollection PreviousTouchState { get; private set; }

        public List<GestureSample> Gestures { get; private set; }

        private readonly List<int> _handledFingerIndicies = new List<int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="InputManager"/> class.
        /// </summary>
        public InputManager() 
        {
            Gestures = new List<GestureSample>();
        }

        public virtual void Update(TimeSpan elapsedGameTime)
        {
            IsHandeled = false;
            _handledFingerIndicies.Clear();
            Gestures.Clear();

            PreviousTouchState = CurrentTouchState;
            CurrentTouchState = TouchPanel.GetState();

            // Reads until the queue is empty, so no gesture carries over to a later frame.
            while (TouchPanel.IsGestureAvailable)
            {
                Gestures.Add(TouchPanel.ReadGesture());
            }
        }

        public bool IsHandled(byte fingerIndex)
        {
            return _handledFingerIndicies.Contains(fingerIndex);
        }

        public void SetInputHandled()
        {
            IsHandeled = true;
        }

        public void SetInputHandled(int fingerIndex)
        {
            SetInputHandled();

            if (!_handledFingerIndicies.Contains(fingerIndex))
            {
                _handledFingerIndicies.Add(fingerIndex);
            }
        }
    }
}
