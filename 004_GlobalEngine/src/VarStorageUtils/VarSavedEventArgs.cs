/*
 * Event data that carries a single string key, set at construction.
 */
using System;

namespace GlobalEngine.VarStorageUtils
{
	public class VarSavedEventArgs : EventArgs
	{
		public string Key { get; private set; }

		public VarSavedEventArgs(string key)
		{
			Key = key;
		}
	}
}
