using System.Collections.Generic;

namespace GlobalEngine.Base
{
    /// <summary>
    /// Lends keys; while any key is out, IsKeyFree is false.
    /// </summary>
    public class KeyLender
    {
        private readonly HashSet<object> _lentKeys = new HashSet<object>();

        public bool IsKeyFree
        {
            get { return _lentKeys.Count == 0; }
        }

        public object AquireKey()
        {
            var key = new object();
            _lentKeys.Add(key);
            return key;
        }

        public void ReleaseKey(object key)
        {
            _lentKeys.Remove(key);
        }
    }
}
