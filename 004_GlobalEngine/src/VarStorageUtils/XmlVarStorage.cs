using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;
using GlobalEngine.Helpers;

namespace GlobalEngine.VarStorageUtils
{
	public class XmlVarStorage(string storagePath, bool isIsolatedStoragePath) : VarStorage(storagePath)
	{
		// Set by its initializer, which runs before the base constructor loads the values.
		private readonly bool _isIsolatedStoragePath = isIsolatedStoragePath;

		protected override List<StorageVar> GetStorageVarsFromDisk()
		{
			// Isolated-storage files are read back in the "Vars" shape SaveToDisk writes, while
			// other paths are parsed as a "Vars" document from the content.
			if (_isIsolatedStoragePath)
			{
				var saved = FileHelper.ReadObjFromXml<StorageVarsList>(StoragePath);
				return saved == null ? new List<StorageVar>() : saved.StorageVars;
			}

			StorageVarsList storageVarsList;
			XDocument xmlDocument = FileHelper.LoadXDoc(StoragePath);
			// The serializer reads from the root element, so a document without a root fails here.
			using (XmlReader reader = xmlDocument.Root.CreateReader())
			{
				var serializer = new XmlSerializer(typeof(StorageVarsList));
				storageVarsList = serializer.Deserialize(reader) as StorageVarsList;
			}
			// If the root is not a StorageVarsList, the cast gives null and this line throws.
			return storageVarsList.StorageVars;
		}

		protected override void SaveToDisk(List<StorageVar> storageVars)
		{
			// Wrapping the list keeps the written file in the same "Vars" shape that the
			// non-isolated branch reads.
			FileHelper.WriteObjToXml(new StorageVarsList(storageVars), StoragePath);
		}
	}
}
