using System;

namespace GlobalEngine.ScreenUtils
{
    /// <summary>
    /// The screen that was added to or removed from the stack.
    /// </summary>
    public class StackChangedEventArgs : EventArgs
    {
        public Screen Screen { get; private set; }
        public bool Added { get; private set; }

        public StackChangedEventArgs(Screen screen, bool added)
        {
            Screen = screen;
            Added = added;
        }
    }
}
