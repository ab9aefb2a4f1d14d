/*
 * Holds a screen's previous and new ScreenState for one state change; both values are fixed at
 * construction.
 */
using System;

namespace GlobalEngine.ScreenUtils
{
    public class ScreenStateChangedEventArgs : EventArgs
    {
        public ScreenState OldState { get; private set; }
        public ScreenState NewState { get; private set; }

        public ScreenStateChangedEventArgs(ScreenState oldState, ScreenState newState)
        {
            OldState = oldState;
            NewState = newState;
        }
    }
}
