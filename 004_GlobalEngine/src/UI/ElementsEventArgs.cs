using System;
using System.Collections.Generic;

namespace GlobalEngine.UI
{
    /// <summary>
    /// The elements that were added or removed.
    /// </summary>
    public class ElementsEventArgs<T> : EventArgs
    {
        public List<T> Elements { get; private set; }

        public ElementsEventArgs(List<T> elements)
        {
            Elements = elements;
        }
    }
}
