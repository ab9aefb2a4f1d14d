// The SDL that MonoGame ships and has loaded, reached by the host stand-in for the Back key's
// virtual controller.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Host
{
    internal static unsafe class Sdl
    {
        private static readonly IntPtr Library =
            NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "runtimes", "linux-x64", "native", "libSDL2-2.0.so.0"));

        public static readonly delegate* unmanaged<int, int, int, int, int> JoystickAttachVirtual =
            (delegate* unmanaged<int, int, int, int, int>)NativeLibrary.GetExport(Library, "SDL_JoystickAttachVirtual");
        public static readonly delegate* unmanaged<int, IntPtr> JoystickOpen =
            (delegate* unmanaged<int, IntPtr>)NativeLibrary.GetExport(Library, "SDL_JoystickOpen");
        public static readonly delegate* unmanaged<IntPtr, int, byte, int> JoystickSetVirtualButton =
            (delegate* unmanaged<IntPtr, int, byte, int>)NativeLibrary.GetExport(Library, "SDL_JoystickSetVirtualButton");
        public static readonly delegate* unmanaged<void> JoystickUpdate =
            (delegate* unmanaged<void>)NativeLibrary.GetExport(Library, "SDL_JoystickUpdate");
    }
}
