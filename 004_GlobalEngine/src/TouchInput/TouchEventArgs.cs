using System;
using Microsoft.Xna.Framework.Input.Touch;

namespace GlobalEngine.TouchInput
{
    public class TouchEventArgs : EventArgs
    {
        /// <summary>
        /// Holds a copy of the location as it was when the event was raised.
        /// </summary>
        public readonly TouchLocation Location;

        /// <summary>
        /// Initializes a new instance of the <see cref="TouchEventArgs"/> class.
        /// </summary>
        public TouchEventArgs(TouchLocation location)
        {
            Location = location;
        }
    }
}
