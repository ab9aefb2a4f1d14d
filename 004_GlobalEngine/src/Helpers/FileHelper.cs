using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace GlobalEngine.Helpers
{
    /// <summary>
    /// Reads shipped content through TitleContainer, and reads and writes saved objects in the
    /// app's isolated storage.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Loads an XML file that ships with the content, e.g. "Content/Data/Levels.xml".
        /// </summary>
        public static XDocument LoadXDoc(string path)
        {
            using (var stream = TitleContainer.OpenStream(path))
            {
                return XDocument.Load(stream);
            }
        }

        /// <summary>
        /// Deserialises an object saved with WriteObjToXml. A missing file gives the default
        /// value; a file that can't be read or deserialised throws.
        /// </summary>
        public static T ReadObjFromXml<T>(string path)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(path))
                    return default(T);

                using (var stream = store.OpenFile(path, FileMode.Open, FileAccess.Read))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
        }

        /// <summary>
        /// Serialises the object to the path, creating its folder and replacing any older file.
        /// </summary>
        public static void WriteObjToXml(object obj, string path)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                var directory = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(directory) && !store.DirectoryExists(directory))
                    store.CreateDirectory(directory);

                using (var stream = store.CreateFile(path))
                {
                    new XmlSerializer(obj.GetType()).Serialize(stream, obj);
                }
            }
        }

        /// <summary>
        /// Deletes every file in the folder and keeps the folder.
        /// </summary>
        public static void ClearDirectory(string directory)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.DirectoryExists(directory))
                    return;

                foreach (var file in store.GetFileNames(Path.Combine(directory, "*")))
                    store.DeleteFile(Path.Combine(directory, file));
            }
        }

        /// <summary>
        /// Deletes the folder with its files.
        /// </summary>
        public static void DeleteDirectory(string directory)
        {
            ClearDirectory(directory);
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.DirectoryExists(directory))
                    store.DeleteDirectory(directory);
            }
        }
    }
}
