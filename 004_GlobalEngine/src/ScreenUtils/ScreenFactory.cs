/*
 * Maps string keys to screen types and creates a new screen on every GetScreen call, passing the
 * engine given at construction and an optional argument to the screen's constructor. Registering a
 * key again replaces the type it maps to.
 */
using System;
using System.Collections.Generic;
using GlobalEngine.Base;

namespace GlobalEngine.ScreenUtils
{
    /// <summary>
    /// Builds screens by key through their (Engine, object) constructor.
    /// </summary>
    public class ScreenFactory
    {
        private readonly Engine _engine;
        private readonly Dictionary<string, Type> _screenTypes = new Dictionary<string, Type>();

        public ScreenFactory(Engine engine)
        {
            _engine = engine;
        }

        public void AddScreen(string key, Type screenType)
        {
            _screenTypes[key] = screenType;
        }

        public Screen GetScreen(string key)
        {
            return GetScreen(key, null);
        }

        public Screen GetScreen(string key, object obj)
        {
            Type screenType;
            // An unregistered key throws KeyNotFoundException instead of returning null.
            if (!_screenTypes.TryGetValue(key, out screenType))
                throw new KeyNotFoundException("No screen registered as " + key);
            // A type with no constructor that accepts these two arguments makes CreateInstance
            // throw.
            return (Screen)Activator.CreateInstance(screenType, _engine, obj);
        }
    }
}
