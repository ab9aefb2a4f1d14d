// Stand-in for the phone's touch screen. DesktopGL passes no finger events to TouchPanel, so
// touches (from the mouse, or from a test) are handed to MonoGame's own internal
// TouchPanel.AddEvent; MonoGame then keeps the touch state and recognises the gestures.
// Positions are in window pixels, which equal back-buffer pixels here.
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace Device
{
    public static class TouchScreen
    {
        private static readonly MethodInfo AddEvent = typeof(TouchPanel).GetMethod("AddEvent",
            BindingFlags.Static | BindingFlags.NonPublic, null,
            new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null);

        public static void Press(int id, Vector2 position)
        {
            Send(id, TouchLocationState.Pressed, position);
        }

        public static void Move(int id, Vector2 position)
        {
            Send(id, TouchLocationState.Moved, position);
        }

        public static void Release(int id, Vector2 position)
        {
            Send(id, TouchLocationState.Released, position);
        }

        private static void Send(int id, TouchLocationState state, Vector2 position)
        {
            if (AddEvent == null)
                throw new InvalidOperationException("MonoGame's TouchPanel.AddEvent was not found");
            AddEvent.Invoke(null, new object[] { id, state, position });
        }
    }
}
