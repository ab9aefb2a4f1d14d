/*
 * Pairs a string key with an object value, both fixed at construction.
 */
namespace GlobalEngine.VarStorageUtils
{
	public class Var
	{
		public string Key { get; private set; }
		public object Value { get; private set; }

		public Var(string key, object value)
		{
			Key = key;
			Value = value;
		}
	}
}
