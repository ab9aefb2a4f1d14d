// Stand-in for the phone's Back key, which Android reports to MonoGame as the GamePad Back
// button: a virtual game controller in the SDL that MonoGame ships, whose Back button (4) is
// held for one frame per press.
using System;

namespace Host
{
    internal static unsafe class BackKey
    {
        private const int BackButton = 4;

        private static IntPtr _pad;
        private static int _pressedAtFrame = -1;

        /// <summary>
        /// A new controller for each game: a game shuts its SDL down when it is disposed.
        /// </summary>
        public static void Attach()
        {
            _pressedAtFrame = -1;
            // Type 1 is a game controller: 6 axes, 15 buttons, no hats.
            _pad = Sdl.JoystickOpen(Sdl.JoystickAttachVirtual(1, 6, 15, 0));
        }

        public static void Press(int frame)
        {
            if (_pad == IntPtr.Zero || _pressedAtFrame >= 0) return;
            _pressedAtFrame = frame;
            Set(1);
        }

        /// <summary>
        /// Lets go once the game has read a frame with the key down.
        /// </summary>
        public static void ReleaseAfter(int frame)
        {
            if (_pressedAtFrame < 0 || frame <= _pressedAtFrame) return;
            _pressedAtFrame = -1;
            Set(0);
        }

        private static void Set(byte state)
        {
            Sdl.JoystickSetVirtualButton(_pad, BackButton, state);
            Sdl.JoystickUpdate();
        }
    }
}
