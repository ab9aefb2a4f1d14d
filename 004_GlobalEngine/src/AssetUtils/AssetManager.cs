using Microsoft.Xna.Framework.Content;

namespace GlobalEngine.AssetUtils
{
    /// <summary>
    /// Loads content by key, through the locator, or by path; everything it loads goes away with
    /// its ContentManager's Unload.
    /// </summary>
    public class AssetManager
    {
        public AssetLocatorBase AssetLocator { get; private set; }
        public ContentManager ContentManager { get; private set; }

        public AssetManager(AssetLocatorBase assetLocator, ContentManager contentManager)
        {
            AssetLocator = assetLocator;
            ContentManager = contentManager;
        }

        public T LoadKey<T>(string key)
        {
            return LoadPath<T>(AssetLocator.GetAssetPath(key));
        }

        public T LoadPath<T>(string path)
        {
            return ContentManager.Load<T>(path.Replace('\\', '/'));
        }
    }
}
