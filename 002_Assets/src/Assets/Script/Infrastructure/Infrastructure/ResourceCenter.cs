/*
 * Central loader for Unity assets. A single DontDestroyOnLoad component serves synchronous loads
 * from Resources, runs one queued coroutine that loads downloaded asset bundles or Resources
 * entries asynchronously, and loads scenes after pulling a scene bundle from persistent storage
 * when the scene isn't in the build. Loaded objects are memoized in a cache of weak references
 * keyed by lowercase file name, so anything the garbage collector frees is loaded again on the
 * next request. Bundle paths resolve only through the file list that LoadFileList reads from the
 * persisted update info, so it must run first. StartUpdate hands that list to ResourceUpdater and,
 * on completion, reloads data tables and level caps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;



public class ResourceCenter : MonoBehaviour
{
    private const string EDITOR_GAMEFILE_PATH = "Assets/GameFile";
    public const string PROTOCOL_FILE = "file:///";
    public const string DIR_XML = "xml/";
    public const string FILENAME_XML_FILESERVERLIST = "filehostlist";
    public const string FILENAME_XML_UPDATEINFO = "update_info";
    public const string FILEPATH_XML_UPDATEINFO = "xml/update_info.xml";
    public const string EXT_ASSETBUNDLE = ".unity3d";
    public const string EXT_JSON = ".mp4";
    public const string EXT_BYTES = ".bytes";
    public const string EXT_ASSET = ".asset";
    public const string EXT_XML = ".xml";

    /// <summary>
    /// Failure limit for the async queue. retryCount counts failures across a whole AsyncLoading
    /// run rather than per name, so the fourth failure (3 + 1) removes the name being tried.
    /// </summary>
    private const int LOADING_COUNT = 3;

    /// <summary>
    /// Base URL for bundle downloads; InitialInstance(string) replaces it and InitialInstance adds
    /// a trailing separator when it has none.
    /// </summary>
    private static string DefaultUpdateURL = "https://cdn.speedrunning.example/global/android/";

    /// <summary>
    /// Persisted file list read by LoadFileList; its entries describe files stored under
    /// LocalGameFilePath.
    /// </summary>
    public static string LocalUpdateInfoPath =
        Path.Combine(Application.persistentDataPath, "update_info.xml");

    /// <summary>
    /// Root folder for downloaded files; GetFilePath appends an entry's RelatedPath to this string
    /// directly, adding no separator.
    /// </summary>
    public static string LocalGameFilePath =
        Path.Combine(Application.persistentDataPath, "GameFile");

    public static string AssetbundleUrl { get { return DefaultUpdateURL; } }

    /// <summary>
    /// Set by Awake on the first component; later duplicates destroy themselves.
    /// </summary>
    private static ResourceCenter instance;

    /// <summary>
    /// Lowercase file name to download metadata. LoadFileList rebuilds it, and GetFilePath and
    /// GetFileSize read it.
    /// </summary>
    static Dictionary<string, FileListInfoGenerator.FileInfoData> _fileInfoData = new Dictionary<string, FileListInfoGenerator.FileInfoData>();
    /// <summary>
    /// Bundles that ClearSharedAsset unloads together with their loaded objects.
    /// </summary>
    static Dictionary<string, AssetBundle> _sharedAsset = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Scene bundles keyed by lowercase scene name. They stay loaded so SceneManager can find their
    /// scenes until ClearSceneAssetBundle or RemoveSceneAssetBundle unloads them.
    /// </summary>
    static Dictionary<string, AssetBundle> _sceneAsset = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Keyed by lowercase file name without extension, so two paths in different folders with the
    /// same file name share one key. Weak references let unused assets be collected, and
    /// GetResource drops dead entries.
    /// </summary>
    static Dictionary<string, WeakReference> resourcesCache = new Dictionary<string, WeakReference>();

    private bool Loading = false;
    /// <summary>
    /// True while an AsyncLoading coroutine runs, so StartAsyncLoad starts at most one at a time.
    /// </summary>
    private bool asyncLoading = false;

    /// <summary>
    /// Pending async requests: lowercase name to every callback/tag pair waiting for it. An entry
    /// leaves when its callbacks fire or when it is dropped after failures.
    /// </summary>
    private readonly Dictionary<string, List<CallBackTagPair>> asyncLoadRequire =
        new Dictionary<string, List<CallBackTagPair>>();


    public static bool IsNeedToUpdate => false;


    public static int UpdatingFileCount => ResourceUpdater.UpdatingFileCount;


    public static bool IsUpdating => ResourceUpdater.IsUpdating;


    /// <summary>
    /// Replaces the base URL before the instance is created, so it must run before StartUpdate
    /// reads AssetbundleUrl.
    /// </summary>
    public static void InitialInstance(string url)
    {
        DefaultUpdateURL = url;
        InitialInstance();
    }


    /// <summary>
    ///     這個方法要保證被呼叫到時，Instance一定不為NULL
    /// </summary>
    public static void InitialInstance()
    {
        // Path.Combine(url, " ") inserts the platform separator before a space, and TrimEnd
        // removes the space. A URL ending in "files" therefore becomes "files/" where the
        // separator is '/'.
        if (!DefaultUpdateURL.EndsWith("\\") && !DefaultUpdateURL.EndsWith("/"))
            DefaultUpdateURL = Path.Combine(DefaultUpdateURL, " ").TrimEnd();

        // AddComponent runs Awake at once, and Awake assigns instance, so callers can use instance
        // as soon as this returns.
        if (instance == null)
        {
            var go = new GameObject(typeof(ResourceCenter).ToString());
            go.AddComponent<ResourceCenter>();
        }
    }


    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Only the duplicate component is destroyed, not its GameObject, and the first
            // component stays as instance.
            DestroyImmediate(this);
        }
    }


    void OnDestroy()
    {
        if (Loading)
            StopAllCoroutines();
    }


    /// <summary>
    /// Lets static code run coroutines on the singleton. Without an instance it logs and returns
    /// null.
    /// </summary>
    public static Coroutine Instance_StartCoroutine(IEnumerator routine)
    {
        if (instance != null)
        {
            return instance.StartCoroutine(routine);
        }
        Debug.LogError("Instance_StartCoroutine Error, instance is null");
        return null;
    }


    /// <summary>
    /// Drops every cached weak reference first, so the cache holds nothing when Unity unloads
    /// assets that are no longer referenced.
    /// </summary>
    public static void ClearAll()
    {
        resourcesCache.Clear();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 清所有共享的AB
    /// </summary>
    public static void ClearSharedAsset()
    {
        // Unload(true) also destroys objects already loaded from these bundles.
        foreach (var bundle in _sharedAsset.Values)
        {
            if (bundle != null)
                bundle.Unload(true);
        }

        _sharedAsset.Clear();
    }

    public static Object LoadFromResources(string resourcesPath)
    {
        if (string.IsNullOrEmpty(resourcesPath)) return null;

        var o = GetResource(resourcesPath);
        if (o != null) return o;

        // Checks the cache first, so only a miss reaches Resources.Load.
        o = Resources.Load(resourcesPath);
        //若o是Texture時，則優先讀取Sprite
        if (o is Texture)
        {
            // Resources.Load(path, typeof(Sprite)) returns the path's Sprite, if it has one, in
            // place of the Texture. Without a Sprite the Texture is kept.
            var oi = Resources.Load(resourcesPath, typeof(Sprite));
            if (oi != null) o = oi;
        }

        if (o != null)
        {
            // Same key form as GetResource uses, e.g. "UI/Icons/Coin.png" gives "coin". An
            // existing key is left as it is.
            var rn = Path.GetFileNameWithoutExtension(resourcesPath).ToLower();
            if (!resourcesCache.ContainsKey(rn))
                resourcesCache.Add(rn, new WeakReference(o));
        }

        return o;
    }


    public static Object LoadFromResources(string resourcesPath, Type type)
    {
        // A cache hit ignores type, so the returned object may not be of the requested type.
        var o = GetResource(resourcesPath);
        if (o != null)
            return o;

        o = Resources.Load(resourcesPath, type);
        if (o != null)
        {
            var rn = Path.GetFileNameWithoutExtension(resourcesPath).ToLower();
            if (!resourcesCache.ContainsKey(rn))
                resourcesCache.Add(rn, new WeakReference(o));
        }

        return o;
    }


    public static T LoadFromResources<T>(string resourcesPath) where T : Object
    {
        // Unlike the other overloads this one overwrites an existing key. A cached object of
        // another type makes the as cast return null instead of loading T.
        var o = GetResource(resourcesPath);

        if (o != null)
            return o as T;

        o = Resources.Load<T>(resourcesPath);
        if (o != null)
            resourcesCache[Path.GetFileNameWithoutExtension(resourcesPath).ToLower()] = new WeakReference(o);
        return o as T;
    }


    /// <summary>
    /// Normalizes the name to the cache key. A missing or collected entry is removed and null
    /// returned, so callers fall back to loading; an empty key, e.g. from a path ending in a
    /// separator, also gives null.
    /// </summary>
    private static Object GetResource(string resourceName)
    {
        resourceName = Path.GetFileNameWithoutExtension(resourceName).ToLower();
        if (string.IsNullOrEmpty(resourceName)) return null;
        WeakReference value;
        if (resourcesCache.TryGetValue(resourceName, out value) && value.IsAlive)
            return value.Target as Object;
        resourcesCache.Remove(resourceName);
        return null;
    }


    /// <summary>
    /// Loads a downloaded bundle synchronously, caches its main asset under the given lowercase
    /// name, rebinds material shaders, then releases the bundle data.
    /// </summary>
    private static void LoadLocalAssetBundleIntoList(string resourceName)
    {
        if (string.IsNullOrEmpty(resourceName)) return;

        var ab = LoadLocalAssetBundle(resourceName);
        if (ab != null && ab.mainAsset != null)
        {
            if (!resourcesCache.ContainsKey(resourceName.ToLower()))
                resourcesCache.Add(resourceName.ToLower(), new WeakReference(ab.mainAsset));

            // Shader.Find swaps each bundled material's shader for the shader of the same name in
            // the running player.
            foreach (Material mat in ab.LoadAllAssets<Material>())
                if (mat.shader)
                    mat.shader = Shader.Find(mat.shader.name);

            // Unload(false) frees the bundle but keeps objects already loaded from it, such as
            // mainAsset and these materials.
            ab.Unload(false);
        }
    }


    /// <summary>
    /// Reads the whole file into memory and builds the bundle from those bytes. Returns null when
    /// the name isn't in the file list or the file is missing.
    /// </summary>
    private static AssetBundle LoadLocalAssetBundle(string resourceName)
    {
        Debug.LogWarning("LoadLocalAssetBundle: " + resourceName);
        var filePath = GetFilePath(resourceName);

        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) return null;

        byte[] bytes = null;
        bytes = File.ReadAllBytes(filePath);

        Debug.LogWarning(string.Format("Load [{0}] Size:{1}", resourceName, bytes.Length));

        return AssetBundle.LoadFromMemory(bytes);
    }


    /// <summary>
    /// Checks the cache and otherwise defers to LoadFromResources, which checks it again.
    /// </summary>
    public static Object Load(string resourceName)
    {
        var o = GetResource(resourceName);
        if (o != null) return o;
        return LoadFromResources(resourceName);
    }


    public static Object LoadFromAssetDatabase(string resourceName)
    {
        var o = GetResource(resourceName);
        if (o != null)
            return o;

        return LoadFromResources(resourceName);
    }


    public static void LoadShearedAssetBundle(string resourceName)
    {
    }


    /// <summary>
    /// Bypasses the cache. A missing asset or one that isn't a TextAsset yields an empty string
    /// rather than null.
    /// </summary>
    public static string LoadText(string resourcePath)
    {
        string t;

        TextAsset txtAsset = null;
        txtAsset = Resources.Load(resourcePath) as TextAsset;
        if (txtAsset != null)
            t = txtAsset.text;
        else
            t = string.Empty;

        return t;
    }


    /// <summary>
    /// Reads a downloaded file as UTF-8, looked up by file name without extension. Returns an empty
    /// string when the name is unlisted or the file is absent.
    /// </summary>
    private static string LoadLocalText(string resourceName)
    {
        if (string.IsNullOrEmpty(resourceName)) return string.Empty;

        var filePath = GetFilePath(Path.GetFileNameWithoutExtension(resourceName));
        if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            return File.ReadAllText(filePath, Encoding.UTF8);

        return string.Empty;
    }

    public static void LoadAsync(string resourceName, Action<string, int, Object> callBack = null)
    {
        LoadAsync(resourceName, callBack, 0);
    }


    /// <summary>
    /// Creates the singleton if needed, then queues the request. The callback never runs within
    /// this call, because the worker always waits at least one frame.
    /// </summary>
    public static void LoadAsync(string resourceName, Action<string, int, Object> callBack, int tag)
    {
        if (instance == null) InitialInstance();
        instance.StartAsyncLoad(resourceName, callBack, tag);
    }


    private void StartAsyncLoad(string resourceName, Action<string, int, Object> callBack, int tag)
    {
        // Lowercasing makes requests that differ only in case share one queue entry.
        if (string.IsNullOrEmpty(resourceName)) return;
        resourceName = resourceName.ToLower();
        var wrapper = new CallBackTagPair(callBack, tag);
        List<CallBackTagPair> list;
        // A new list is seeded with the wrapper, and the Contains check below then finds it, so
        // the first caller isn't added twice. Later callers are appended unless an equal
        // callback/tag pair is already waiting.
        if (!asyncLoadRequire.TryGetValue(resourceName, out list))
        {
            list = new List<CallBackTagPair>();
            list.Add(wrapper);
            asyncLoadRequire.Add(resourceName, list);
        }

        if (!list.Contains(wrapper))
            list.Add(wrapper);
        // A running worker picks up names added later, because it loops until the dictionary is
        // empty.
        if (!asyncLoading) StartCoroutine(AsyncLoading());
    }


    private IEnumerator AsyncLoading()
    {
        asyncLoading = true;

        //等待各種下載動作處理完成，例如下載更新檔，或是下載共通的ab、shader等
        yield return null;
        while (IsUpdating)
            yield return null;

        var retryCount = 0;
        while (asyncLoadRequire.Count > 0)
        {
            var rName = string.Empty;
            // Takes the first key enumeration yields. Dictionary order isn't guaranteed, so
            // requests aren't served strictly first-in first-out.
            foreach (var n in asyncLoadRequire.Keys)
            {
                rName = n;
                break;
            }

            // Another load may already have cached it. SendAsyncLoadCallBack removes the entry
            // before continue moves to the next name.
            var resource = GetResource(rName);
            if (resource != null)
            {
                SendAsyncLoadCallBack(rName, resource);
                continue;
            }

            // A name missing from the file list yields an empty path, which fails File.Exists and
            // falls through to Resources.
            var filePath = GetFilePath(rName);
            //判斷是否為已更新的檔案
            if (File.Exists(filePath))
            {
                filePath = PROTOCOL_FILE + filePath;
                var www = new WWW(filePath);
                yield return www;


                // Checks the cache again after the yield, since other code may have loaded the
                // same asset during the wait.
                resource = GetResource(rName);
                if (resource != null)
                {
                    SendAsyncLoadCallBack(rName, resource);
                    continue;
                }

                if (string.IsNullOrEmpty(www.error))
                {
                    if (www.assetBundle != null)
                    {
                        resource = www.assetBundle.mainAsset;
                        // Cached under the main asset's own name, which may differ from rName. The
                        // resource is still delivered under rName below.
                        if (resource != null && !resourcesCache.ContainsKey(resource.name.ToLower()))
                            resourcesCache.Add(resource.name.ToLower(), new WeakReference(resource));

                        foreach (Material mati in www.assetBundle.LoadAllAssets(typeof(Material)))
                            if (mati.shader)
                                mati.shader = Shader.Find(mati.shader.name);

                        // Unload(false) keeps mainAsset and the materials alive for the callbacks.
                        www.assetBundle.Unload(false);
                    }
                }
                else
                {
                    Debug.LogWarning(www.error);
                }
            }
            else //若為內建本地端檔案
            {
                var rq = Resources.LoadAsync(rName);
                yield return rq;

                resource = GetResource(rName);
                if (resource != null)
                {
                    SendAsyncLoadCallBack(rName, resource);
                    continue;
                }

                // rq.asset is null when nothing exists at that path, which leads to the retry
                // branch.
                if (rq.isDone)
                    resource = rq.asset;
                if (resource != null
                    && !resourcesCache.ContainsKey(resource.name.ToLower()))
                    resourcesCache.Add(resource.name.ToLower(), new WeakReference(resource));
            }

            // A failed name stays queued and is tried again on the next pass. Once retryCount
            // exceeds LOADING_COUNT, each further failure drops its name at once, and that name's
            // callbacks never fire.
            if (resource != null)
                SendAsyncLoadCallBack(rName, resource);
            else
            {
                retryCount++;
                if (retryCount > LOADING_COUNT) asyncLoadRequire.Remove(rName);
            }
        }

        asyncLoading = false;
    }


    /// <summary>
    /// Invokes each waiting callback whose target is still alive, then removes the entry.
    /// Target.Equals(null) catches destroyed Unity objects, which compare equal to null although
    /// the reference isn't null. Delegates with a null Target, such as static methods, are skipped.
    /// </summary>
    private void SendAsyncLoadCallBack(string resourceName, Object resource)
    {
        resourceName = resourceName.ToLower();
        List<CallBackTagPair> tempList;
        if (asyncLoadRequire.TryGetValue(resourceName, out tempList))
        {
            foreach (var cb in tempList)
                if (cb.CallBack != null && cb.CallBack.Target != null && !cb.CallBack.Target.Equals(null))
                    cb.CallBack(resourceName, cb.Tag, resource);
            asyncLoadRequire.Remove(resourceName);
        }
    }


    public static Coroutine AsyncLoadShearedAssetBundle(string resourceName, Action<string, int> callBack, int tag)
    {
        return null;
    }


    /// <summary>
    /// Waits for the static coroutine, then calls back with the same live-target check as
    /// SendAsyncLoadCallBack.
    /// </summary>
    private IEnumerator AsyncLoadShearedAssetBundle_Corutine(string resourceName, Action<string, int> callBack,
        int tag)
    {
        yield return StartCoroutine(AsyncLoadShearedAssetBundle_Corutine(resourceName));
        if (callBack != null && callBack.Target != null && !callBack.Target.Equals(null))
            callBack(resourceName, tag);
    }


    public static IEnumerator AsyncLoadShearedAssetBundle_Corutine(string resourceName)
    {
        yield return null;
    }


    /// <summary>
    /// instance must exist, or instance.UpdateFinished throws. The file list is rebuilt and the
    /// finish callback registered before UpdateFile starts.
    /// </summary>
    public static void StartUpdate()
    {
        LoadFileList();
        ResourceUpdater.AddFinishAction(instance.UpdateFinished);
        ResourceUpdater.UpdateFile(AssetbundleUrl, _fileInfoData);
    }


    /// <summary>
    /// Reloads data tables from the updated files and unregisters itself, so a later update doesn't
    /// call it again. It then copies Constant rows 1, 2 and 3 into the character, skateboard and
    /// treasure level caps, and sets IsFileUpdateFinished only after all of these steps.
    /// </summary>
    void UpdateFinished()
    {
        DataTableManager.Instance.ReloadAllData();
        ResourceUpdater.DelFinishAction(UpdateFinished);

        UnitySingleton<GameManager>.Instance.InitLinkUrls();

        SpeedRunning.Config.GameConfig.MaxCharacterLevel =
            ((ConstantData) DataTableManager.GetData(EnumDataTables.Constant, 1)).Numerical;
        SpeedRunning.Config.GameConfig.MaxSkateBoardLevel =
            ((ConstantData) DataTableManager.GetData(EnumDataTables.Constant, 2)).Numerical;
        SpeedRunning.Config.GameConfig.MaxTreasureLevel =
            ((ConstantData) DataTableManager.GetData(EnumDataTables.Constant, 3)).Numerical;

        UnitySingleton<GameManager>.Instance.IsFileUpdateFinished = true;
    }


    /// <summary>
    /// Replaces the list rather than merging into it. With no persisted file the list stays empty,
    /// so GetFilePath returns "" for every name and async loads fall back to Resources. Entries
    /// marked Lost are skipped, and for names that differ only in case the first entry wins.
    /// </summary>
    public static void LoadFileList()
    {
        _fileInfoData = new Dictionary<string, FileListInfoGenerator.FileInfoData>();
        if (File.Exists(LocalUpdateInfoPath))
        {
            var str = File.ReadAllText(LocalUpdateInfoPath, Encoding.UTF8);
            var dataArr = DataUtility.DeserializeObject<FileListInfoGenerator.FileInfoData[]>(str);
            foreach (var data in dataArr)
            {
                if (data.FileState == FileListInfoGenerator.eFileDataState.Lost) continue;
                if (!_fileInfoData.ContainsKey(data.Name.ToLower()))
                    _fileInfoData.Add(data.Name.ToLower(), data);
            }
        }
    }


    /// <summary>
    /// Example: RelatedPath "/ui/coin.unity3d" gives LocalGameFilePath + "/ui/coin.unity3d".
    /// Unknown names give an empty string.
    /// </summary>
    private static string GetFilePath(string resourceName)
    {
        FileListInfoGenerator.FileInfoData meta;
        if (_fileInfoData.TryGetValue(resourceName.ToLower(), out meta))
        {
            var result = LocalGameFilePath + meta.RelatedPath;
            return result;
        }

        return string.Empty;
    }


    /// <summary>
    /// Returns 0 for unknown names, the same as for a zero-size entry.
    /// </summary>
    public static long GetFileSize(string resourceName)
    {
        FileListInfoGenerator.FileInfoData meta;
        if (_fileInfoData.TryGetValue(resourceName.ToLower(), out meta))
        {
            return meta.Size;
        }

        return 0;
    }


    public static void LoadLevel(string name)
    {
        // The bundle must be loaded before LoadScene, since SceneManager sees only scenes in the
        // build or in loaded bundles.
        LoadSceneAssetBundle(name);
        SceneManager.LoadScene(name.ToLower());
    }


    public static void LoadLevelAdditive(string name)
    {
        LoadSceneAssetBundle(name);
        SceneManager.LoadScene(name.ToLower(), LoadSceneMode.Additive);
    }


    public static Coroutine LoadLevelAsync(string name)
    {
        if (instance == null) InitialInstance();
        return Instance_StartCoroutine(LoadLevelAsync_Coroutine(name));
    }


    public static IEnumerator LoadLevelAsync_Coroutine(string name)
    {
        // Waits for the bundle coroutine to finish before starting the scene load, keeping the
        // same order as LoadLevel.
        yield return Instance_StartCoroutine(LoadSceneAssetBundleAsync(name));
        yield return SceneManager.LoadSceneAsync(name.ToLower());
    }


    public static Coroutine LoadLevelAdditiveAsync(string name)
    {
        if (instance == null) InitialInstance();
        return Instance_StartCoroutine(LoadLevelAdditiveAsync_Coroutine(name));
    }


    public static IEnumerator LoadLevelAdditiveAsync_Coroutine(string name)
    {
        yield return Instance_StartCoroutine(LoadSceneAssetBundleAsync(name));
        yield return SceneManager.LoadSceneAsync(name.ToLower(), LoadSceneMode.Additive);
    }


    private static void LoadSceneAssetBundle(string name)
    {
        name = name.ToLower();
        // Scenes in the build need no bundle. Otherwise the bundle is read once and kept in
        // _sceneAsset, and nothing is added if the file is absent.
        if (Application.CanStreamedLevelBeLoaded(name)) return;

        if (!_sceneAsset.ContainsKey(name))
        {
            var ab = LoadLocalAssetBundle(name);
            if (ab != null)
                _sceneAsset.Add(name, ab);
        }
    }


    private static IEnumerator LoadSceneAssetBundleAsync(string name)
    {
        name = name.ToLower();
        if (Application.CanStreamedLevelBeLoaded(name)) yield break;

        if (!_sceneAsset.ContainsKey(name))
        {
            var filePath = GetFilePath(name);
            filePath = PROTOCOL_FILE + filePath;
            var www = new WWW(filePath);
            yield return www;
            // Checks ContainsKey again after the yield, because another coroutine may have added
            // the same scene meanwhile.
            if (string.IsNullOrEmpty(www.error) && !_sceneAsset.ContainsKey(name))
                _sceneAsset.Add(name, www.assetBundle);
            else
                Debug.LogError(www.error);
        }
    }


    public static void ClearSceneAssetBundle()
    {
        // The truthiness test skips bundles Unity has already destroyed; Unload(true) also
        // destroys the objects loaded from the rest.
        foreach (var ab in _sceneAsset.Values)
            if (ab)
                ab.Unload(true);

        _sceneAsset.Clear();
    }


    public static void RemoveSceneAssetBundle(string name)
    {
        AssetBundle ab;
        // An unknown name is ignored.
        if (_sceneAsset.TryGetValue(name.ToLower(), out ab))
        {
            ab.Unload(true);
            _sceneAsset.Remove(name.ToLower());
        }
    }
}

/// <summary>
/// Pairs a callback with a caller tag, so the same delegate can wait on one name under different
/// tags. Equality compares the delegates, which match on method and target, and the tags;
/// List.Contains relies on it.
/// </summary>
internal struct CallBackTagPair
{
    public Action<string, int, Object> CallBack;
    public int Tag;

    public CallBackTagPair(Action<string, int, Object> callBack, int tag)
    {
        CallBack = callBack;
        Tag = tag;
    }


    public override bool Equals(object obj)
    {
        if (obj is CallBackTagPair)
        {
            var obj2 = (CallBackTagPair) obj;
            return Equals(CallBack, obj2.CallBack) && Tag.Equals(obj2.Tag);
        }

        return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
