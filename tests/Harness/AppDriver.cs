/*
 * Runs a test script against the whole app inside AppHost.Run, one callback per frame. Play keeps
 * a stack of script enumerators and steps it each frame until the script yields a wait: a frame
 * count, a condition or a nested script. When the stack empties, or a step throws or a timeout
 * hits, the game is exited. The exception is then rethrown on the caller's thread after the
 * console and the engine's static state are restored. Console output is copied into Printed during
 * the run. The gesture helpers return lazy scripts that press and release through TouchScreen and
 * wait afterwards.
 */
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
        /// <summary>
        /// Set again on every frame callback, so it is null until the game has run its first frame.
        /// </summary>
        public AppHost Host { get; private set; }

        public Game1 Game { get { return (Game1)Host.Game; } }

        public WordEngine Engine
        {
            // The engine is kept in Game1's private _wordEngine field, so it is read by reflection
            // on each access.
            get { return (WordEngine)typeof(Game1).GetField("_wordEngine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
        }

        public Screen Top { get { return Engine.ScreenManager.TopScreen; } }

        public Activity1 Activity { get { return (Activity1)Host.Activity; } }

        /// <summary>What the app printed (intents, posts) while it ran.</summary>
        public string Printed { get { return _printed.ToString(); } }

        private readonly System.Text.StringBuilder _printed = new System.Text.StringBuilder();

        /// <summary>
        /// A private field or property of an object of the app, where no public member shows what
        /// the player sees.
        /// </summary>
        public static object Get(object obj, string name)
        {
            // Private members of a base class are not returned by GetField on a derived type, so
            // the search walks up the class chain. A field found at a level is chosen before a
            // property at the same level.
            for (var type = obj.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (field != null) return field.GetValue(obj);
                var property = type.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (property != null) return property.GetValue(obj);
            }
            throw new MissingMemberException(obj.GetType().Name, name);
        }

        public bool IsTop(string screen)
        {
            // Only an Active screen counts, so a screen still moving in or out is not yet "on
            // top".
            return Top != null && Top.GetType().Name == screen && Top.State == ScreenState.Active;
        }

        public Func<bool> OnTop(string screen)
        {
            // The lambda calls IsTop again each frame while Play polls it.
            return () => IsTop(screen);
        }

        /// <summary>The text of the message box on top, or null.</summary>
        public string Message
        {
            get
            {
                var box = Top as GlobalEngine.MsgBoxUtils.MessageScreen;
                // Returns null when the top screen is not a MessageScreen.
                return box == null ? null : ((GlobalEngine.Visual.TextBox)Get(box, "_text")).Text;
            }
        }

        public IEnumerable Tap(GlobalEngine.Base.BoundingBox box)
        {
            return Tap(box.Center.X, box.Center.Y);
        }

        /// <summary>
        /// Taps the message box's button with this caption (Yes, No, OK, Cancel).
        /// </summary>
        public IEnumerable TapButton(string caption)
        {
            // Buttons are matched by the text of their TextLabel icon, and the first match is
            // tapped. The tap happens only once the returned script is yielded.
            var buttons = (List<GlobalEngine.UI.BasicButton>)Get(Top, "_buttons");
            foreach (var button in buttons)
                if (((GlobalEngine.Visual.TextLabel)button.Icon).Text == caption)
                    return Tap(button.BoundingBox);
            throw new InvalidOperationException("No button " + caption);
        }

        /// <summary>
        /// A finger pressed at one place, moved in steps to another and lifted.
        /// </summary>
        public IEnumerable Drag(Vector2 from, Vector2 to)
        {
            // The drag uses touch id 78 and Tap uses 77, so the two gestures are never confused
            // for one finger.
            TouchScreen.Press(78, from);
            yield return 2;
            // Four moves go a quarter of the way each, at 0.25, 0.5, 0.75 and 1, ending on the
            // release point.
            for (var i = 1; i <= 4; i++)
            {
                TouchScreen.Move(78, Vector2.Lerp(from, to, i / 4f));
                yield return 1;
            }
            TouchScreen.Release(78, to);
            yield return 3;
        }

        public static void Play(Func<AppDriver, IEnumerable> script, int maxFrames = 4000)
        {
            // The shared TestGame is shut down first so that only one game exists while the app
            // runs.
            TestGame.Shutdown();
            GameThread.Claim();
            var driver = new AppDriver();
            var stack = new Stack<IEnumerator>();
            Exception failure = null;
            var waitUntilFrame = 0;
            Func<bool> waitFor = null;
            var waitForSince = 0;

            var console = Console.Out;
            // Output is written to the real console and copied into Printed at the same time.
            Console.SetOut(new Tee(console, driver._printed));
            try
            {
                AppHost.Run(host =>
                {
                    // After a failure, later frames do nothing until the game exits.
                    if (failure != null) return;
                    driver.Host = host;
                    try
                    {
                        if (host.Frame > maxFrames) throw new TimeoutException("The script did not finish in " + maxFrames + " frames");
                        // The script is started only on the first frame.
                        if (stack.Count == 0 && host.Frame == 1) stack.Push(script(driver).GetEnumerator());
                        // A yielded int n resumes the script on frame host.Frame + n, so a yield
                        // of 2 skips one frame.
                        if (host.Frame < waitUntilFrame) return;
                        if (waitFor != null)
                        {
                            if (!waitFor())
                            {
                                // The 600-frame limit is counted from the frame on which the
                                // condition was yielded.
                                if (host.Frame - waitForSince > 600) throw new TimeoutException("A condition did not hold in 600 frames");
                                return;
                            }
                            waitFor = null;
                        }
                        while (stack.Count > 0)
                        {
                            var current = stack.Peek();
                            // A finished nested script is popped, and its parent continues in the
                            // same frame.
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
                            // A yielded value that is not an int, a condition or a script is
                            // skipped without waiting.
                            if (current.Current is IEnumerable)
                                stack.Push(((IEnumerable)current.Current).GetEnumerator());
                        }
                        // The stack is empty, so the whole script has finished.
                        host.Game.Exit();
                    }
                    catch (Exception e)
                    {
                        failure = e;
                        host.Game.Exit();
                    }
                });
            }
            finally
            {
                Console.SetOut(console);
                // Resets the graphics and sound statics of the disposed game so that a later game
                // can start.
                GameThread.AfterGame();
            }

            // ExceptionDispatchInfo rethrows the failure with its original stack trace.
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
            // The 20 frames after the release give screen transitions time to finish.
            yield return 20;
        }

        public IEnumerable Back()
        {
            Host.PressBack();
            yield return 20;
        }

        private class Tee : System.IO.TextWriter
        {
            private readonly System.IO.TextWriter _console;
            private readonly System.Text.StringBuilder _copy;

            public Tee(System.IO.TextWriter console, System.Text.StringBuilder copy)
            {
                _console = console;
                _copy = copy;
            }

            public override System.Text.Encoding Encoding { get { return _console.Encoding; } }

            public override void Write(char value)
            {
                // Other Write overloads of TextWriter end up in Write(char), so this one override
                // captures all output. The lock keeps concurrent writes from corrupting the
                // StringBuilder, which is not thread-safe.
                lock (_copy) _copy.Append(value);
                _console.Write(value);
            }
        }
    }
}
