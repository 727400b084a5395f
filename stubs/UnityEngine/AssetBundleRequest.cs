// Stand-in for the Unity engine: UnityEngine.AssetBundleRequest (an asset load from a bundle, done at once).
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        private readonly Object loaded;

        internal AssetBundleRequest(Object asset)
        {
            loaded = asset;
            Complete();
        }

        public Object asset
        {
            get { return loaded; }
        }
    }
}
