using System.Collections.Generic;
using System.Linq;

namespace GlobalEngine.AssetUtils
{
    /// <summary>
    /// Maps asset keys to their content folders. A key registered again moves to the new folder.
    /// </summary>
    public abstract class AssetLocatorBase
    {
        private readonly Dictionary<string, string> _locations = new Dictionary<string, string>();

        protected AssetLocatorBase()
        {
        }

        protected void AddAssetLocation(string key, string directory)
        {
            _locations[key] = directory;
        }

        /// <summary>
        /// The content path of a key, "folder/key". Throws for a key that is not registered.
        /// </summary>
        public string GetAssetPath(string key)
        {
            string directory;
            if (!_locations.TryGetValue(key, out directory))
                throw new KeyNotFoundException("No asset registered as " + key);
            return directory + "/" + key;
        }

        public IEnumerable<string> GetAllAssetPathsWithinDir(string directory)
        {
            return _locations.Where(location => location.Value == directory)
                             .Select(location => location.Value + "/" + location.Key)
                             .ToList();
        }
    }
}
