/*
 * Wraps one XNA touch GestureSample in an EventArgs, so gesture events can carry it.
 */
using System;
using Microsoft.Xna.Framework.Input.Touch;

namespace GlobalEngine.TouchInput
{
    public class GestureEventArgs : EventArgs
    {
        public readonly GestureSample Gesture;

        public GestureEventArgs(GestureSample gesture)
        {
            Gesture = gesture;
        }
    }
}
