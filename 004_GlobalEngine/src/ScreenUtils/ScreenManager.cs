using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GlobalEngine.ScreenUtils
{
    /// <summary>
    /// The stack of screens. Each frame every screen updates from the top down and only the top
    /// screen that is animating in or active handles input; screens are drawn from the bottom up,
    /// so a popup leaves the screen beneath it drawn. Screens may be added from any thread.
    /// </summary>
    public class ScreenManager
    {
        private readonly List<Screen> _screens = new List<Screen>();
        private readonly object _lock = new object();
        private bool _isActive = true;

        public ScreenFactory ScreenFactory { get; set; }

        public event EventHandler<StackChangedEventArgs> StackChanged;

        public Screen TopScreen
        {
            get
            {
                lock (_lock)
                    return _screens.Count == 0 ? null : _screens[_screens.Count - 1];
            }
        }

        public Screen[] GetScreens()
        {
            lock (_lock)
                return _screens.ToArray();
        }

        public void AddScreen(Screen screen)
        {
            lock (_lock)
            {
                _screens.Remove(screen);
                _screens.Add(screen);
            }
            screen.OnAdded();
            if (StackChanged != null) StackChanged(this, new StackChangedEventArgs(screen, true));
        }

        public void RemoveScreen(Screen screen)
        {
            lock (_lock)
            {
                if (!_screens.Remove(screen))
                    return;
            }
            screen.OnRemoved();
            if (StackChanged != null) StackChanged(this, new StackChangedEventArgs(screen, false));
        }

        /// <summary>
        /// The app is in the foreground again; every screen on the stack is told.
        /// </summary>
        public void Activate(bool instancePreserved)
        {
            _isActive = true;
            foreach (var screen in GetScreens())
                screen.OnActivated();
        }

        /// <summary>
        /// The app went to the background: no screen takes input until Activate.
        /// </summary>
        public void Deactivate()
        {
            _isActive = false;
            foreach (var screen in GetScreens())
                screen.OnDeactivated();
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            var screens = GetScreens();
            var otherScreenHasFocus = !_isActive;
            var coveredByOtherScreen = false;

            for (var i = screens.Length - 1; i >= 0; i--)
            {
                var screen = screens[i];
                // A screen taken off by one above it during this frame is skipped.
                lock (_lock)
                    if (!_screens.Contains(screen)) continue;

                screen.Update(elapsedGameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.State == ScreenState.AnimationIn || screen.State == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput();
                        otherScreenHasFocus = true;
                    }
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        public void Draw()
        {
            foreach (var screen in GetScreens())
            {
                if (screen.State != ScreenState.Hidden)
                    screen.Draw(Color.White);
            }
        }
    }
}
