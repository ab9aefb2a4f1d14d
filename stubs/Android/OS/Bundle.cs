// Stand-in for Android.OS.Bundle: named string values.
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle
    {
        /// <summary>
        /// Android's Bundle exposes no public dictionary like this one.
        /// </summary>
        public Dictionary<string, string> Strings { get; private set; }

        public Bundle()
        {
            Strings = new Dictionary<string, string>();
        }

        public void PutString(string key, string value)
        {
            Strings[key] = value;
        }
    }
}
