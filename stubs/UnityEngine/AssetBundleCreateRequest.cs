// Stand-in for the Unity engine: UnityEngine.AssetBundleCreateRequest (an asset bundle load, done at once).
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        private readonly AssetBundle bundle;

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            this.bundle = bundle;
            Complete();
        }

        public AssetBundle assetBundle
        {
            get { return bundle; }
        }
    }
}
