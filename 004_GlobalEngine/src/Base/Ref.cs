using System;

namespace GlobalEngine.Base
{
    /// <summary>
    /// A value reached through a getter and a setter, so modifiers can change a property.
    /// </summary>
    public class Ref<T>
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;

        public Ref(Func<T> getter, Action<T> setter)
        {
            _getter = getter;
            _setter = setter;
        }

        public T Value
        {
            get { return _getter(); }
            set { _setter(value); }
        }
    }
}
