/*
 * Stores VarStorage entries as JSON in the application's isolated user store at StoragePath, using
 * ServiceStack.Text with a StorageVarsList wrapper. Reading a missing file yields an empty list.
 * Each save rewrites the whole file.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using ServiceStack.Text;

namespace GlobalEngine.VarStorageUtils
{
    public class JsonVarStorage : VarStorage
    {
        public JsonVarStorage(string storagePath) : base(storagePath)
        {
        }

        protected override List<StorageVar> GetStorageVarsFromDisk()
        {
            // This stays null when the file is absent or the wrapper's list is null, and both
            // cases return an empty list.
            List<StorageVar> storageConsts = null;

            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists(StoragePath))
                {
                    using (var stream = store.OpenFile(StoragePath, FileMode.Open, FileAccess.Read))
                    {
                        using (var tr = new StreamReader(stream))
                        {
                            storageConsts = JsonSerializer.DeserializeFromReader<StorageVarsList>(tr).StorageVars;
                        }
                    }
                }
            }

            if (storageConsts == null) return new List<StorageVar>();
            return storageConsts.ToList();
        }

        protected override void SaveToDisk(List<StorageVar> storageVars)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                var directory = Path.GetDirectoryName(StoragePath);
                // A directory is created only when the path has a directory part and that
                // directory is missing.
                if (!string.IsNullOrEmpty(directory) && !store.DirectoryExists(directory))
                {
                    store.CreateDirectory(directory);
                }

                // Any existing file is deleted first, so the new content replaces it entirely.
                if (store.FileExists(StoragePath))
                    store.DeleteFile(StoragePath);

                using (var stream = store.CreateFile(StoragePath))
                {
                    using (var sw = new StreamWriter(stream))
                    {
                        JsonSerializer.SerializeToWriter(new StorageVarsList(storageVars), sw);
                    }
                }
            }
        }
    }
}
