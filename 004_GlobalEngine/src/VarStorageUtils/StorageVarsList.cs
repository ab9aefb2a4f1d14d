/*
 * Holds a list of StorageVar entries that XmlSerializer maps to a "Vars" root with one "Var"
 * element per entry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GlobalEngine.VarStorageUtils
{
	[XmlRoot("Vars")]
	public class StorageVarsList
	{
		[XmlElement("Var")]
		public List<StorageVar> StorageVars { get; set; }

		public StorageVarsList()
		{
			StorageVars = new List<StorageVar>();
		}

		public StorageVarsList(List<StorageVar> storageVars)
		{
			StorageVars = storageVars;
		}
	}
}
