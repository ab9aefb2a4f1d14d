/*
 * Abstract read-only lookup: a typed value by key, and whether a key exists.
 */
namespace GlobalEngine.VarStorageUtils
{
    public abstract class ConstGetter
    {
        public abstract T Get<T>(string key);

        public abstract bool Exists(string key);
    }
}
