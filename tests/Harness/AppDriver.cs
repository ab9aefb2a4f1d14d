using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Device;
using FourWordsAndroid;
using FourWordsAndroid.Utils;
using GlobalEngine.ScreenUtils;
using Host;
using Microsoft.Xna.Framework;

namespace FourWords.Tests.Harness
{
    /// <summary>
    /// Plays the real app through the host stand-in: a script runs on the game thread, a step a
    /// frame. It yields an int to wait that many frames, a Func&lt;bool&gt; to wait until it holds, or
    /// a nested script. Touches and Back go through the same stand-ins a player's do.
    /// </summary>
    public sealed class AppDriver
    {
        public AppHost Host { get; private set; }

        public Game1 Game { get { return (Game1)Host.Game; } }

        public WordEngine Engine
        {
            get { return (WordEngine)typeof(Game1).GetField("_wordEngine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
        }

        public Screen Top { get { return Engine.ScreenManager.TopScreen; } }

        public Activity1 Activity { get { return (Activity1)Host.Activity; } }

        public static void Play(Func<AppDriver, IEnumerable> script, int maxFrames = 4000)
        {
            TestGame.Shutdown();
            var driver = new AppDriver();
            var stack = new Stack<IEnumerator>();
            Exception failure = null;
            var waitUntilFrame = 0;
            Func<bool> waitFor = null;
            var waitForSince = 0;

            AppHost.Run(host =>
            {
                if (failure != null) return;
                driver.Host = host;
                try
                {
                    if (host.Frame > maxFrames) throw new TimeoutException("The script did not finish in " + maxFrames + " frames");
                    if (stack.Count == 0 && host.Frame == 1) stack.Push(script(driver).GetEnumerator());
                    if (host.Frame < waitUntilFrame) return;
                    if (waitFor != null)
                    {
                        if (!waitFor())
                        {
                            if (host.Frame - waitForSince > 600) throw new TimeoutException("A condition did not hold in 600 frames");
                            return;
                        }
                        waitFor = null;
                    }
                    while (stack.Count > 0)
                    {
                        var current = stack.Peek();
                        if (!current.MoveNext()) { stack.Pop(); continue; }
                        if (current.Current is int)
                        {
                            waitUntilFrame = host.Frame + (int)current.Current;
                            return;
                        }
                        if (current.Current is Func<bool>)
                        {
                            waitFor = (Func<bool>)current.Current;
                            waitForSince = host.Frame;
                            return;
                        }
                        if (current.Current is IEnumerable)
                            stack.Push(((IEnumerable)current.Current).GetEnumerator());
                    }
                    host.Game.Exit();
                }
                catch (Exception e)
                {
                    failure = e;
                    host.Game.Exit();
                }
            });

            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>
        /// A finger pressed and lifted at one place, then the screens settle.
        /// </summary>
        public IEnumerable Tap(float x, float y)
        {
            TouchScreen.Press(77, new Vector2(x, y));
            yield return 2;
            TouchScreen.Release(77, new Vector2(x, y));
            yield return 20;
        }

        public IEnumerable Back()
        {
            Host.PressBack();
            yield return 20;
        }
    }
}
