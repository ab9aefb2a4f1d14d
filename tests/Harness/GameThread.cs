using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;

namespace FourWords.Tests.Harness
{
    /// <summary>
    /// MonoGame takes the first thread that touched it as the one its graphics belong to. Test
    /// runs may create a game on another thread, so before a game is made the current thread is
    /// named its thread, as it is for the one game of a real run.
    /// </summary>
    public static class GameThread
    {
        public static void Claim()
        {
            typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading")
                .GetField("_mainThreadId", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, Thread.CurrentThread.ManagedThreadId);
        }

        /// <summary>
        /// After a game is disposed, lets the next one start as the first did: the old GL context
        /// went with its window, so the next game must not be left to delete it, and the sound
        /// system that was shut down is set up again on first use.
        /// </summary>
        public static void AfterGame()
        {
            var contexts = (System.Collections.IList)typeof(Microsoft.Xna.Framework.Graphics.GraphicsDevice)
                .GetField("_disposeContexts", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            contexts.Clear();
            var state = typeof(Microsoft.Xna.Framework.Audio.SoundEffect).GetField("_systemState", BindingFlags.Static | BindingFlags.NonPublic);
            state.SetValue(null, System.Enum.ToObject(state.FieldType, 0));
        }
    }
}
