// Stand-in for the Unity engine: UnityEngine.AssetBundle (this build uses no asset bundles: loading one
// always fails with null, as Unity does for a file it cannot open).
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private AssetBundle()
        {
        }

        public Object mainAsset
        {
            get { return null; }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            Debug.LogWarning("Unable to open archive file: " + path + " (asset bundles are not used)");
            return null;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            Debug.LogWarning("Unable to open archive file: " + path + " (asset bundles are not used)");
            return new AssetBundleCreateRequest(null);
        }

        public bool Contains(string name)
        {
            return false;
        }

        public string[] GetAllAssetNames()
        {
            return new string[0];
        }

        public Object LoadAsset(string name)
        {
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return new AssetBundleRequest(null);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            Destroy(this);
        }
    }
}
