/*
 * Key, type tag and value text of one persisted variable, all held as strings. The parameterless
 * constructor sets each to empty rather than null.
 */
namespace GlobalEngine.VarStorageUtils
{
    public class StorageVar
    {
        public string Key { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }

        public StorageVar()
        {
            Key = string.Empty;
            Value = string.Empty;
            Type = string.Empty;
        }

        public StorageVar(string key, string type, string value)
        {
            Key = key;
            Type = type;
            Value = value;
        }
    }
}
