/*
 * Loads game assets by path, trying asset bundle files on disk first when the configuration
 * enables them and a bundle table exists, and otherwise loading through Resources. Synchronous
 * loads go through Load<T>, which asks the nested AssetBundleTable. That table finds a standalone
 * bundle whose file name is the MD5 hex of the lowercased path, or a packing bundle listed in
 * .packinginfo files, opens manifest dependencies first and caches opened bundles. Asynchronous
 * loads are queued per path and drained by one coroutine that merges the callbacks of repeated
 * requests. Until InitAssetBundleTable runs, every load goes to Resources.
 */
using Champion.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResourceManager : MonoSingleton<ResourceManager>, IMemoryHandler
{
    /// <summary>
    /// Receives the requested path and the loaded asset, which is null when neither bundles nor
    /// Resources had it.
    /// </summary>
    public delegate void LoadAsyncEvent(string path, UnityEngine.Object asset);
    /// <summary>
    /// Non-null while LoadAsyncOperation runs; LoadAsync reads it through isLoadingAsync to avoid
    /// starting a second draining coroutine.
    /// </summary>
    private Coroutine loadingRoutine;
    /// <summary>
    /// A path is queued only when it has no entry in loadingCallbacks, so it appears here at most
    /// once while pending.
    /// </summary>
    private Queue<string> loadingQueues = new Queue<string>();
    /// <summary>
    /// Pending callbacks per path; the entry is removed after they run, so a later request for the
    /// same path loads it again.
    /// </summary>
    private Dictionary<string, LoadAsyncEvent> loadingCallbacks = new Dictionary<string, LoadAsyncEvent>();

    public bool isLoadingAsync
    {
        get
        {
            return (loadingRoutine != null);
        }
    }

    /// <summary>
    /// Needs the singleton instance to exist. Example: two calls for the same path before it
    /// finishes enqueue it once and combine both callbacks, so one load answers both callers.
    /// </summary>
    public static void LoadAsync(string path, LoadAsyncEvent callback)
    {
        // An already pending path gets the new callback chained onto its delegate instead of a
        // second queue entry.
        bool isContains = instance.loadingCallbacks.ContainsKey(path);
        if (isContains)
        {
            LoadAsyncEvent callbacks = null;
            instance.loadingCallbacks.TryGetValue(path, out callbacks);
            instance.loadingCallbacks[path] = Delegate.Combine(callbacks, callback) as LoadAsyncEvent;
        }
        else
        {
            instance.loadingQueues.Enqueue(path);
            instance.loadingCallbacks[path] = callback;
        }

        // Paths added while the coroutine runs are picked up by its while loop, so no new
        // coroutine is needed.
        if (instance.isLoadingAsync)
            return;

        instance.loadingRoutine = instance.StartCoroutine("LoadAsyncOperation");
    }

    /// <summary>
    /// Takes queued paths one at a time in order; each yield lets the bundle or Resources request
    /// finish over later frames.
    /// </summary>
    private IEnumerator LoadAsyncOperation()
    {
        while (loadingQueues.Count > 0)
        {
            var path = loadingQueues.Dequeue();

            UnityEngine.Object asset = null;
            AssetBundle bundle = null;

            if (activeAssetBundle)
            {
                // Returns null when no standalone bundle file matches the path's hash, which skips
                // straight to Resources.
                AssetBundleCreateRequest bundleRequest = _assetBundleTable.LoadAsync(path);

                if (bundleRequest != null)
                {
                    yield return bundleRequest;

                    if (bundleRequest.assetBundle != null)
                    {
                        bundle = bundleRequest.assetBundle;

                        // The asset is looked up inside the bundle by the same path string that
                        // was requested.
                        AssetBundleRequest assetRequest = bundleRequest.assetBundle.LoadAssetAsync(path);
                        yield return assetRequest;

                        asset = assetRequest.asset;
                        // Unload(false) releases the bundle's file data but keeps the loaded asset
                        // alive for the callbacks.
                        bundle.Unload(false);
                    }
                }
            }

            // Reached when bundles are off, the bundle had no such asset, or the bundle failed to
            // open.
            if (asset == null)
            {
                ResourceRequest resourceRequest = Resources.LoadAsync(path);
                yield return resourceRequest;

                asset = resourceRequest.asset;
            }

            // Callbacks are read only now, so any chained onto this path while it was loading also
            // run.
            LoadAsyncEvent callbacks = null;
            loadingCallbacks.TryGetValue(path, out callbacks);

            if (callbacks != null)
                callbacks(path, asset);

            loadingCallbacks.Remove(path);
        }
        // Cleared so the next LoadAsync starts a fresh coroutine.
        loadingRoutine = null;
    }

    /// <summary>
    /// Per language, the font path found, or an empty string when none was found, so a missing font
    /// is not probed under Font/ again.
    /// </summary>
    private static Dictionary<Marlboro.StringTable.LangId, string> _FontTable = new Dictionary<Marlboro.StringTable.LangId, string>();

    private static AssetBundleTable _assetBundleTable = null;

    /// <summary>
    /// Paths that loaded nothing while bundles were active; entries are only added here.
    /// </summary>
    private static HashSet<string> unavailables = new HashSet<string>();

    /// <summary>
    /// True only when the configuration enables bundles and InitAssetBundleTable has built a table.
    /// </summary>
    public static bool activeAssetBundle { get { return Configuration.useAssetBundle && (_assetBundleTable != null); } }

    // Use this for initialization
    void Awake()
    {
        // Registered with MemoryManager here and removed again in OnDestroy.
        MemoryManager.Add(this);
    }

    public override void OnReset()
    {
    }

    void OnDestroy()
    {
        // Unloads every bundle the table still holds before this component goes away.
        if (_assetBundleTable != null)
            _assetBundleTable.Destroy();
        MemoryManager.Remove(this);
    }

    public static Texture LoadTexture(string path)
    {
        return Load<Texture>(path);
    }

    /// <summary>
    /// The texture is assigned only when the asset is a Texture2D; the optional callback runs
    /// either way, also when nothing loaded.
    /// </summary>
    public static void LoadTextureAsync(UITexture target, string path, Action callback = null)
    {
        LoadAsync(path, (loadedPath, asset) =>
        {
            Texture tex = asset as Texture2D;
            if (tex != null)
                target.mainTexture = tex;
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// Example: for path P and language L it first tries "P(L)", then the plain path P.
    /// </summary>
    public static Texture LoadLocalizeTexture(string path)
    {
        string strLocalPath = string.Format("{0}({1})", path, Marlboro.StringTable.StringTable.Language);
        Texture texture = LoadTexture(strLocalPath);
        if (texture == null)
        {
            texture = LoadTexture(path);
        }
        return texture;
    }

    public static GameObject LoadPrefab(string path, string name = null)
    {
        return Load<GameObject>(path, name);
    }

    /// <summary>
    /// Returns the bundle stored by the last successful LoadAssetBundleAsync; the table must
    /// already exist.
    /// </summary>
    public static AssetBundle getCurAssetBundle()
    {
        return _assetBundleTable._curAssetBundle;
    }

    /// <summary>
    /// Returns null without a table or when the stage has no bundle file, so callers must check
    /// before yielding on it.
    /// </summary>
    public static IEnumerator LoadStageAsync(string stageName)
    {
        if (_assetBundleTable == null)
            return null;
        return _assetBundleTable.LoadSceneAssetBundleAsync(stageName);
    }

    public static AssetBundle LoadStage(string stageName)
    {
        if (_assetBundleTable == null)
            return null;
        return _assetBundleTable.LoadSceneAssetBundle(stageName);
    }

    /// <summary>
    /// The first call per language probes Font/&lt;langId&gt; and records the outcome; later calls
    /// reuse the recorded path, and a recorded empty path returns null without touching Resources.
    /// </summary>
    public static Font LoadFont(Marlboro.StringTable.LangId langId)
    {
        Font font = null;
        string path = string.Empty;

        if (_FontTable.TryGetValue(langId, out path) == false)
        {
            path = string.Format("Font/{0}", langId);
            font = LoadFont(path);

            if (font != null)
            {
                _FontTable.Add(langId, path);
            }
            else
            {
                _FontTable.Add(langId, string.Empty);
            }
        }
        else
        {
            font = LoadFont(path);
        }

        return font;
    }

    /// <summary>
    /// Fonts come only from Resources, never from bundles.
    /// </summary>
    static Font LoadFont(string filename)
    {
        if (string.IsNullOrEmpty(filename))
            return null;

        return Resources.Load<Font>(filename);
    }

    public static AnimationClip LoadAnimation(string pathname)
    {
        return Load<AnimationClip>(pathname);
    }

    /// <summary>
    /// Returns the packing bundle name for the path, or null without a table or when the path is
    /// not packed.
    /// </summary>
    public static string FindPacknameInTable(string assetPath, string name)
    {
        if (_assetBundleTable != null)
            return _assetBundleTable.FindPacknameInTable(assetPath, name);
        return null;
    }

    /// <summary>
    /// Bundle lookup first, then Resources.Load with the same pathName; name only matters for
    /// entries inside a packing bundle.
    /// </summary>
    public static T Load<T>(string pathName, string name = null) where T : UnityEngine.Object
    {
        T asset = null;

        if (activeAssetBundle)
        {
            asset = _assetBundleTable.LoadAssetBundle<T>(pathName, name);

            // GameObjects from bundles get their material shaders re-resolved by name against the
            // shaders of the running player.
            if (asset is GameObject)
                RelinkShader(asset as GameObject);
        }

        if (asset == null)
            asset = Resources.Load<T>(pathName);

        // Misses are recorded only while bundles are active.
        if (asset == null && activeAssetBundle)
            unavailables.Add(pathName);

        return asset;
    }

    /// <summary>
    /// Only packing bundles are released; standalone and dependency bundles stay in the table's
    /// cache.
    /// </summary>
    public void UnloadUnusedAssets()
    {
        if (_assetBundleTable != null)
            _assetBundleTable.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unloads the old table's bundles, then the new constructor rescans the bundle directory, so
    /// calling it again picks up bundle files written since.
    /// </summary>
    public static void InitAssetBundleTable()
    {
        if (_assetBundleTable != null)
        {
            _assetBundleTable.Destroy();
        }
        _assetBundleTable = new AssetBundleTable();
    }

    /// <summary>
    /// Maps asset paths to bundle files in the bundle directory and caches every bundle it opens,
    /// keyed by full path, until Destroy or UnloadUnusedAssets.
    /// </summary>
    public class AssetBundleTable
    {
        /// <summary>
        /// Filled on the first dependency query by prepareDependencyData.
        /// </summary>
        protected AssetBundleManifest _manifest;
        protected AssetBundle _mani_assetBundle;

        /// <summary>
        /// Keys are the lines of .packinginfo files, matched against the MD5 of the lowercased
        /// asset path; values are those files' names without extension. On duplicate lines the
        /// first file read wins.
        /// </summary>
        protected Dictionary<string, string> _packingFileTable = new Dictionary<string, string>();//packing 된 파일리스트
        /// <summary>
        /// Names of extension-less files, which lookups match against the hash of a path.
        /// </summary>
        protected HashSet<string> _fileNameTable = new HashSet<string>();
        /// <summary>
        /// Opened packing bundles by full path; UnloadUnusedAssets and Destroy empty it.
        /// </summary>
        protected Dictionary<string, AssetBundle> _packingAssetBundle = new Dictionary<string, AssetBundle>();

        public AssetBundle _curAssetBundle { get; private set; }

        /// <summary>
        /// A missing directory leaves every table empty, so all lookups miss and loads fall back to
        /// Resources.
        /// </summary>
        public AssetBundleTable()
        {
            string path = assetBundlesPath;
            if (!Directory.Exists(path))
                return;

            foreach (var file in Directory.GetFiles(path))
            {
                string extension = Path.GetExtension(file);
                if (extension == string.Empty)
                {
                    _fileNameTable.Add(Path.GetFileNameWithoutExtension(file));
                }
                else if (extension.Equals(".packinginfo"))
                {
                    string packName = Path.GetFileNameWithoutExtension(file);
                    foreach (var line in File.ReadAllLines(file))
                    {
                        if (!_packingFileTable.ContainsKey(line))
                            _packingFileTable.Add(line, packName);
                    }
                }
            }
        }

        /// <summary>
        /// Local builds read from a Patch folder four levels above the data folder; other builds
        /// read from the decompression folder. Both append the platform folder name.
        /// </summary>
        protected static string assetBundlesPath
        {
            get
            {
                if (ContainerLoader.isLocalBuild)
                {
                    string path = string.Format("{0}/{1}", Application.dataPath, "..\\..\\..\\..\\Patch");
                    return Path.Combine(path, MaldivesUnity.MaldivesResources.platformDirName);
                }
                else
                {
                    return Path.Combine(MaldivesUnity.MaldivesResources.decompressionDirPath, MaldivesUnity.MaldivesResources.platformDirName);
                }
            }
        }

        /// <summary>
        /// Opens the bundle file named "Android" in the bundle directory and reads its
        /// AssetBundleManifest, which answers dependency queries.
        /// </summary>
        void prepareDependencyData()
        {
            string assetPath = null;

            assetPath = "Android";

            string fullPath = Path.Combine(assetBundlesPath, assetPath);

            _mani_assetBundle = AssetBundle.LoadFromFile(fullPath);

            _manifest = _mani_assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
        }

        /// <summary>
        /// Packing bundles are unloaded keeping their objects, while cached standalone and
        /// dependency bundles and the manifest bundle use Unload(true), which also destroys assets
        /// loaded from them.
        /// </summary>
        public void Destroy()
        {
            foreach (var value in _packingAssetBundle)
            {
                if (null != value.Value)
                    value.Value.Unload(false);
            }

            _packingAssetBundle.Clear();

            foreach (var value in _loadedAssetTable)
            {
                if (null != value.Value)
                    value.Value.Unload(true);
            }

            _loadedAssetTable.Clear();

            if (_mani_assetBundle != null)
            {
                _mani_assetBundle.Unload(true);
            }
        }

        /// <summary>
        /// 내 에셋을 위해서 프리페어된 모든 번들이름을 리턴 
        /// </summary>
        public string[] GetAssetbundleDependency(string assetName)
        {
            // The manifest is opened lazily on the first dependency query.
            if (_manifest == null)
            {
                prepareDependencyData();
            }

            return _manifest.GetAllDependencies(assetName);
        }

        /// <summary>
        /// Returns null when no file has the scene name's hash; otherwise an enumerator that sets
        /// _curAssetBundle when the download succeeds.
        /// </summary>
        public IEnumerator LoadSceneAssetBundleAsync(string assetName)
        {
            // scene도 MD5 처리되었다!
            var assetNameMD5 = MakeMd5(assetName.ToLower());
            if (_fileNameTable.Contains(assetNameMD5))
            {
                var fullPath = Path.Combine(assetBundlesPath, assetNameMD5);
                return LoadAssetBundleAsync(fullPath);
            }

            return null;
        }

        /// <summary>
        /// Unlike the synchronous path, this opens only the bundle itself and does not load its
        /// manifest dependencies first.
        /// </summary>
        public AssetBundleCreateRequest LoadAsync(string assetName)
        {
            var assetNameMD5 = MakeMd5(assetName.ToLower());
            if (string.IsNullOrEmpty(assetNameMD5) || !_fileNameTable.Contains(assetNameMD5))
            {
                return null;
            }
            var fullPath = Path.Combine(assetBundlesPath, assetNameMD5);
            return AssetBundle.LoadFromFileAsync(fullPath);
        }

        public AssetBundle LoadSceneAssetBundle(string assetName)
        {
            // Synchronous counterpart; LoadAssetBundle opens manifest dependencies before the
            // bundle.
            var assetNameMD5 = MakeMd5(assetName.ToLower());
            if (_fileNameTable.Contains(assetNameMD5))
            {
                var fullPath = Path.Combine(assetBundlesPath, assetNameMD5);
                return LoadAssetBundle(fullPath);
            }

            return null;
        }

        /// <summary>
        /// A standalone bundle named by the hash returns its mainAsset; otherwise a packing bundle
        /// listed for that hash is searched by entry name. Example: "UI/Icon" is hashed as
        /// "ui/icon", and if only a packing list holds that hash the entry containing "ui/icon" is
        /// loaded.
        /// </summary>
        public T LoadAssetBundle<T>(string assetPath, string name) where T : class
        {
            var assetName = assetPath.ToLower();
            var assetNameMD5 = MakeMd5(assetName);
            if (_fileNameTable.Contains(assetNameMD5))
            {
                var fullPath = Path.Combine(assetBundlesPath, assetNameMD5);

                var ab = LoadAssetBundle(fullPath);
                if (null == ab)
                {
                    return null;
                }
                T ret = ab.mainAsset as T;
                // The bundle's file data is released after taking mainAsset; the returned object
                // stays usable.
                ab.Unload(false);
                
                return ret;
            }

            string packName;
            if (_packingFileTable.TryGetValue(assetNameMD5, out packName))
            {
                var fullPath = Path.Combine(assetBundlesPath, packName);
                var ab = LoadPackingAssetBundle(fullPath);
                if (null == ab)
                {
                    return null;
                }

                // name에 값이 있으면 name으로, 없으면 assetPath로 패스 네임을 만든다. 이렇게 하면 파일 이름이 달라도 동일한 걸 찾을 수 있다.
                var assetNameInlist = getAssetNameWithFullPath(ab.GetAllAssetNames(), name == null ? assetPath : name);
                if (!ab.Contains(assetNameInlist))
                {
                    return null;
                }
                var res = ab.LoadAsset(assetNameInlist) as T;
                return res;
            }
            return null;
        }

        public string FindPacknameInTable(string assetPath, string name)
        {
            var assetName = assetPath.ToLower();
            var assetNameMD5 = MakeMd5(assetName);
            string packName;
            if (_packingFileTable.TryGetValue(assetNameMD5, out packName))
            {
                return packName;
            }
            return null;
        }

        /// <summary>
        /// Substring match in the order the bundle lists its names; null when nothing contains the
        /// search string.
        /// </summary>
        string getAssetNameWithFullPath(string[] list, string assetPath)
        {
            foreach (var value in list)
            {
                if (value.Contains(assetPath.ToLower()))
                    return value;
            }
            return null;
        }

        /// <summary>
        /// The opened packing bundle is cached by full path, so later assets from the same pack
        /// reuse it.
        /// </summary>
        AssetBundle LoadPackingAssetBundle(string fullPath)
        {
            AssetBundle ab;
            if (_packingAssetBundle.TryGetValue(fullPath, out ab))
            {
                return ab;
            }
            ab = LoadAssetBundle(fullPath);

            _packingAssetBundle.Add(fullPath, ab);
            return ab;
        }

        public void UnloadUnusedAssets()
        {
            foreach (var value in _packingAssetBundle)
            {
                if (null != value.Value)
                    value.Value.Unload(false);
            }
            _packingAssetBundle.Clear();
        }

        /// <summary>
        /// Loads through the download cache with version 1; on success a result without a bundle
        /// deletes the local file, and an error is only logged.
        /// </summary>
        public IEnumerator LoadAssetBundleAsync(string fullPath)
        {
            using (WWW www = WWW.LoadFromCacheOrDownload("file://" + fullPath, 1))
            {
                yield return www;

                if (www.error == null)
                {
                    if (www.assetBundle != null)
                    {
                        _curAssetBundle = www.assetBundle;
                    }
                    else
                    {
                        if (File.Exists(fullPath))
                        {
                            File.Delete(fullPath);
                        }
                    }
                }
                else
                {
                    Debug.LogError(www.error);
                }
            }
        }

        /// <summary>
        /// Opens a bundle once per path; an entry cached as null is retried and replaced.
        /// </summary>
        AssetBundle LoadABFromCache(string path)
        {
            AssetBundle bundleOrNull;

            if (!_loadedAssetTable.TryGetValue(path, out bundleOrNull))
            {
                bundleOrNull = AssetBundle.LoadFromFile(path);
                _loadedAssetTable.Add(path, bundleOrNull);
            }
            else if (bundleOrNull == null)
            {
                bundleOrNull = AssetBundle.LoadFromFile(path);
                _loadedAssetTable[path] = bundleOrNull;
            }

            return bundleOrNull;
        }

        /// <summary>
        /// Every dependency the manifest lists is opened before the bundle itself so its references
        /// resolve.
        /// </summary>
        void prepareLoad(string bundleName)
        {
            string[] Dependencies = GetAssetbundleDependency(bundleName);
            foreach (var value in Dependencies)
            {
                var fullPath = Path.Combine(assetBundlesPath, value);
                LoadABFromCache(fullPath);
            }
        }

        /// <summary>
        /// The file name without extension is the bundle name the manifest is queried with.
        /// </summary>
        AssetBundle LoadAssetBundle(string fullPath)
        {
            string bundleName = Path.GetFileNameWithoutExtension(fullPath);

            prepareLoad(bundleName);//dependency 파일 번들 가져오기

            AssetBundle bundle = LoadABFromCache(fullPath);

            return bundle;
        }

        /// <summary>
        /// Standalone and dependency bundles by full path; only Destroy empties it.
        /// </summary>
        protected Dictionary<string, AssetBundle> _loadedAssetTable = new Dictionary<string, AssetBundle>();// 이미 로드된 리스트
    }

    /// <summary>
    /// Lowercase hex MD5 of the UTF-8 bytes, two digits per byte padded with zero, giving 32
    /// characters. Example: a byte 0x0A becomes "0a" rather than "a".
    /// </summary>
    public static string MakeMd5(string src)
    {
        UTF8Encoding utf8 = new UTF8Encoding();
        byte[] srcBytes = utf8.GetBytes(src);
        byte[] destBytes;
        using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
        {
            destBytes = md5.ComputeHash(srcBytes);
        }
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < destBytes.Length; ++i)
        {
            builder.Append(Convert.ToString(destBytes[i], 16).PadLeft(2, '0'));
        }

        var temp = builder.ToString();
        temp = temp.PadLeft(32, '0');
        return temp;
    }

    /// <summary>
    /// Includes inactive children, and every shared material of every renderer.
    /// </summary>
    public static void RelinkShader(GameObject go)
    {
        if (null != go)
        {
            var rends = go.GetComponentsInChildren<Renderer>(true);

            foreach (var r in rends)
            {
                if (r.sharedMaterials != null)
                {
                    foreach (var mat in r.sharedMaterials)
                    {
                        if (mat != null && mat.shader != null)
                            mat.shader = Shader.Find(mat.shader.name);
                    }
                }
            }
        }
    }

    // 씬 로딩 후 씬의 셰이더를 다시 매칭시키는 작업이 필요하다
    public static void RelinkShader(Scene scene)
    {
        // Started by name on the singleton instance, so the component must exist.
        instance.StartCoroutine("RelinkShaderAsync", scene);
    }

    /// <summary>
    /// Waits until the scene is loaded, relinks shaders under each root object, then asks Resources
    /// to drop unused assets.
    /// </summary>
    IEnumerator RelinkShaderAsync(Scene scene)
    {
        yield return new WaitUntil(() => scene.isLoaded);
        CrashTest.Log("RelinkShaderAsync RelinkShader");
        GameObject[] objs = scene.GetRootGameObjects();
        if (objs != null)
        {
            foreach (var obj in objs)
            {
                RelinkShader(obj);
            }
        }

        Resources.UnloadUnusedAssets();
    }
}
