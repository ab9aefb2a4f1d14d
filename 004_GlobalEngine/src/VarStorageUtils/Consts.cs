/*
 * Global access to constants: SetSource loads an XmlVarStorage from a path, and Get throws until
 * that has happened. Each SetSource call replaces the earlier store.
 */
namespace GlobalEngine.VarStorageUtils
{
    public static class Consts
    {
        private static VarStorage varStorage;

        public static void SetSource(string path)
        {
            varStorage = new XmlVarStorage(path, false);
        }

        public static T Get<T>(string key)
        {
            if (varStorage == null) throw new System.Exception("Set Consts Source First");
            return varStorage.Get<T>(key);
        }
    }
}
