using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace FourWords.Tests
{
    /// <summary>
    /// Every test run starts from a first launch: saved data (isolated storage) goes to a new,
    /// empty HOME.
    /// </summary>
    internal static class FreshHome
    {
        [ModuleInitializer]
        internal static void Init()
        {
            var home = Path.Combine(Path.GetTempPath(), "fourwords-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        }
    }
}
