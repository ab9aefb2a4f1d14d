using System.IO.IsolatedStorage;

namespace FourWords.Tests.Harness
{
    /// <summary>
    /// Empties the app's saved data, as on a first launch.
    /// </summary>
    public static class Storage
    {
        public static void Wipe()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                store.Remove();
        }
    }
}
