// Stand-in for the Unity engine: UnityEngine.AssetBundleManifest (the bundle list of a build that has none).
namespace UnityEngine
{
    public class AssetBundleManifest : Object
    {
        private AssetBundleManifest()
        {
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            return new string[0];
        }
    }
}
