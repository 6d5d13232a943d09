/*
 * Keeps a local resource folder in step with a server file list. UpdateFile creates the single
 * updater if needed, records the root URL and the current local list, and queues the update-info
 * download. Update starts at most one queued download per frame and keeps no more than three
 * running; each coroutine runs its callback and then drops the job from the queue. When the info
 * arrives, entries whose local file is missing or whose MD5 differs are named in UpdateFileNames
 * and queued. Each returned file that downloaded and resolves inside the game folder is written
 * there, and its name leaves the set; once the set is empty, saved state is cleared, the finish
 * actions run and the component destroys itself. Pending names are saved to PlayerPrefs on pause
 * and quit and read back in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// 更新器
/// 下載檔案後，自動與資源更新器進行版本比對， 如果有的話記錄在 UpdateFileNames
/// </summary>
public class ResourceUpdater : MonoBehaviour {

  /// <summary>
  /// PlayerPrefs key for the pending names, stored one per line so an interrupted update can resume
  /// in the next session.
  /// </summary>
  public const string UPDATE_FILE_LIST_KEY = "ResourceUpdater_UpdateFile";
  /// <summary>
  /// Only this many entries at the head of _queue are looked at by GetNotWorkingProcess.
  /// </summary>
  private const int MAX_PROCESS_QUEUE_NUM = 2; // 將下載排成兩行，避免檔案內容被破壞
  private const int DEFAULT_PRIORITY = 1;
  /// <summary>
  /// Both Update and WorkingProcess check this limit before starting a job.
  /// </summary>
  private const int MAX_WORKING_PROCESS_NUM = 3; // 同時下載的最大數量

  /// <summary>
  /// Unity's overloaded == treats a destroyed component as null. UpdateFile and the getters below
  /// therefore see a destroyed updater as absent, even though this field still holds it.
  /// </summary>
  private static ResourceUpdater instance;

  public bool IsUpdateInfoReady { get; protected set; }

  /// <summary>
  /// AddDownload copies this into each request when the request is queued, so it must be set before
  /// anything is queued.
  /// </summary>
  private string RootPath;
  /// <summary>
  /// Jobs waiting or running. A job stays here until FinishProcess, so IsDuplicatedRequest also
  /// rejects a file that is still downloading.
  /// </summary>
  private List<DownloadingProcess> _queue;
  private List<DownloadingProcess> _currentWorkingProcess = new List<DownloadingProcess>();
  /// <summary>
  /// Names from _newFileList whose download is still outstanding. The update ends when this set
  /// becomes empty.
  /// </summary>
  private HashSet<string> UpdateFileNames = new HashSet<string>();
  /// <summary>
  /// Looked up with lowercased names in AddUpdateFiles; an entry whose key is not lowercase is
  /// never found, so its file counts as changed.
  /// </summary>
  private Dictionary<string, FileListInfoGenerator.FileInfoData> _currentFileList; //用來做比較的來源
  /// <summary>
  /// Keyed by Name exactly as received; when two entries share a name, the first one is kept.
  /// </summary>
  private Dictionary<string, FileListInfoGenerator.FileInfoData> _newFileList; //要更改的檔案名稱
  /// <summary>
  /// Static, so actions added before the updater exists, or after it is destroyed, stay registered.
  /// </summary>
  private static System.Action onUpdateFinished;

  /// <summary>
  /// 還有幾個檔案正在更新
  /// </summary>
  public static int UpdatingFileCount
  {
    get
    {
      if (ResourceUpdater.instance != null)
      {
        return ResourceUpdater.instance.UpdateFileNames.Count;
      }

      return 0;
    }
  }

  /// <summary>
  /// 目前正在下載的檔案進度 0~1
  /// </summary>
  public static float CurrentLoadingFileProgress
  {
    get
    {
      if (ResourceUpdater.instance != null)
      {
        DownloadingProcess loadingProcess = ResourceUpdater.instance.GetNotWorkingProcess();

        if (loadingProcess == null || loadingProcess.WWWComponent == null)
        {
          return 0.0f;
        }

        return loadingProcess.WWWComponent.progress;
      }

      return 0.0f;
    }
  }

  /// <summary>
  /// 目前正在下載的檔案名稱
  /// </summary>
  public static string CurrentLoadingFileName
  {
    get
    {
      if (ResourceUpdater.instance != null)
      {
        DownloadingProcess loadingProcess = ResourceUpdater.instance.GetNotWorkingProcess();

        if (loadingProcess == null || loadingProcess.WWWComponent == null)
        {
          return "None";
        }

        // Uses the same entry as CurrentLoadingFileProgress and returns only the file-name part of
        // its URL.
        return System.IO.Path.GetFileName(loadingProcess.WWWComponent.url);
      }

      return "None";
    }
  }

  public static bool IsUpdating
  {
    get
    {
      // Unity's Equals(null) is true for a destroyed component, so this turns false after
      // OnUpdateFinished destroys the updater.
      return instance != null && !instance.Equals(null);
    }
  }

  private void Awake()
  {
    if (instance == null)
    {
      instance = this;
    }
    else
    {
      // Only this duplicate component is removed; the existing instance keeps running.
      DestroyImmediate(this);
      return;
    }

    DontDestroyOnLoad(this);
    _queue = new List<DownloadingProcess>();
    _newFileList = new Dictionary<string, FileListInfoGenerator.FileInfoData>();
    // Restores names left pending by an earlier session. AddUpdateFiles queues any of them still
    // in the new list, even when the local MD5 now matches.
    LoadUpdateFileName();
  }

  /// <summary>
  ///和Loader一起消滅
  /// </summary>
  void OnDestroy()
  {
    MonoBehaviour[] temp = this.GetComponents<MonoBehaviour>();
    // During OnDestroy this component still counts, so a length of 1 means no other script
    // remains. Only then, and only with no children, is the host object removed; an object made by
    // UpdateFile meets both conditions.
    if (temp.Length == 1 && this.transform.childCount == 0)
    {
      Destroy(this.gameObject);
    }
  }

  public void Update()
  {
    if (_queue == null)
      return;

    // A null entry at the head halts dispatch for as long as it stays there.
    if (_queue.Count == 0 || _queue[0] == null)
      return;

    if (_currentWorkingProcess.Count >= MAX_WORKING_PROCESS_NUM)
      return;

    // At most one job starts per frame, so three queued files take three frames to start.
    // StartCoroutine runs WorkingProcess up to its first yield at once, which puts the job in
    // _currentWorkingProcess before the next Contains check.
    for (int i = 0; i < _queue.Count; i++)
    {
      if (!_currentWorkingProcess.Contains(_queue[i]))
      {
        ResourceCenter.Instance_StartCoroutine(WorkingProcess(_queue[i]));
        break;
      }
    }
  }

  /// <summary>
  ///  加入下載
  /// </summary>
  public bool AddDownload(OnLoadFinish onFinish, string fileName)
  {
    // Defaults to flag 0 and UnloadUnuse release.
    return AddDownload(onFinish, 0, fileName);
  }

  public bool AddDownload(OnLoadFinish onFinish, int flag, string fileName)
  {
    return AddDownload(onFinish, flag, fileName, AssetbundleReleaseType.UnloadUnuse);
  }

  public bool AddDownload(OnLoadFinish onFinish, int flag, string fileName, AssetbundleReleaseType releaseFunc)
  {
    DownloadInfo info = new DownloadInfo();
    info.FileName = fileName;
    // Example: "\\xml\\a.xml" becomes "xml/a.xml". UpdateFileLoaded normalizes RelatedPath the
    // same way to match this value.
    info.FileName = info.FileName.Replace("\\", "/");
    info.FileName = info.FileName.TrimStart('/');
    info.OnLoaded = onFinish;
    info.RootPath = RootPath;
    info.Flag = flag;
    DownloadingProcess process = new DownloadingProcess(info, releaseFunc);

    // On a duplicate, nothing is queued and false is returned, so onFinish is not called for this
    // request.
    if (IsDuplicatedRequest(process))
    {
      CommonFunction.DebugMsg(" IsDuplicatedRequest : " + fileName);
      return false;
    }

    _queue.Add(process);
    return true;
  }

  public bool IsDuplicatedRequest(DownloadingProcess checkProcess)
  {
    for (int i = 0; i < _queue.Count; i++)
    {
      DownloadingProcess downloadingProcess = _queue[i];

      if (downloadingProcess == null)
        continue;

      // Compares only NoExtFileName, so two requests that share it count as one.
      if (downloadingProcess.NoExtFileName == checkProcess.NoExtFileName)
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Removes only the extension and keeps the directory: "a/b.txt" gives "a" joined to "b" with the
  /// platform separator, and "b.txt" gives "b".
  /// </summary>
  public static string RestructuringFileName(string fileName)
  {
    // 去除副檔名 
    string directory = System.IO.Path.GetDirectoryName(fileName);
    string withoutExt = System.IO.Path.GetFileNameWithoutExtension(fileName);

    string result = string.Empty;

    if (!string.IsNullOrEmpty(directory))
    {
      result = System.IO.Path.Combine(directory, withoutExt);
    }
    else
    {
      result = withoutExt;
    }

    return result;
  }

  private void FinishProcess(DownloadingProcess process)
  {
    if (process == null)
    {
      CommonFunction.DebugError(" FinishProcess : process == null");
      return;
    }

    // WorkingProcess calls this only after NotifyCallers, so callbacks can still read the WWW
    // before it is freed.
    process.FreeWWWComponent();
    _queue.Remove(process);
  }

  /// <summary>
  /// 取得目前沒有工作的進程
  /// </summary>
  /// <returns></returns>
  public DownloadingProcess GetNotWorkingProcess()
  {
    DownloadingProcess result = null;

    // Looks at no more than the first MAX_PROCESS_QUEUE_NUM entries and skips null ones.
    for (int i = 0; i < MAX_PROCESS_QUEUE_NUM && i < _queue.Count; i++)
    {
      result = _queue[i];

      if (result == null)
        continue;

      if (!result.AlreadyWorked)
      {
        return result;
      }
    }

    return null;
  }

  /// <summary>
  /// 下載工作者 (coroutine)
  /// </summary>
  /// <param name="process">Process.</param>
  private IEnumerator WorkingProcess(DownloadingProcess process)
  {
    // The try holds only yield break. If Work throws, the catch logs it, and the job, already in
    // the working list, is still waited on and cleaned up below.
    try
    {
      // When the limit is already reached, the job is left in _queue and Update can start it on a
      // later frame.
      if (_currentWorkingProcess.Count >= MAX_WORKING_PROCESS_NUM)
      {
        CommonFunction.DebugMsg(" WorkingProcess error. 下載檔案一次只限定" + MAX_WORKING_PROCESS_NUM + "個");
        yield break;
      }

      if (process == null)
      {
        CommonFunction.DebugMsg(" process is null. ");
        yield break;
      }

      _currentWorkingProcess.Add(process);
      process.Work();
    }
    catch (System.Exception ex)
    {
      CommonFunction.DebugError("ResourceLoader.WorkingProcess. " + ex.Message);
    }

    // Waits one frame at a time until the WWW finishes. If Work created no WWW, the loop is
    // skipped and the job completes at once.
    while (process.WWWComponent != null && !process.IsDone)
    {
      yield return null;
    }

    // A failure is only logged; the callbacks still run and receive the error type.
    if (process.GetErrorType != WWWErrorType.None)
    {
      CommonFunction.DebugMsg(string.Format(" {0} 下載失敗 , Error {1}  ,  略過處理 ", process.Info.FileName, process.GetErrorType));
      if (process.WWWComponent != null)
      {
        CommonFunction.DebugMsg(process.WWWComponent.error);
      }
    }
    else
    {
      CommonFunction.DebugMsg (string.Format ("下載完成 : {0}", process.URL));
    }

    // 通知 + 移除工作程序
    process.NotifyCallers();
    FinishProcess(process);
    // Removing the job from the working list last frees its slot for Update.
    _currentWorkingProcess.Remove(process);
    process = null;
  }

  public static void UpdateFile(string updateFileURL, Dictionary<string, FileListInfoGenerator.FileInfoData> currentFileList)
  {
    if (instance == null)
    {
      GameObject updaterGameObject = new GameObject("ResourceUpdater");
      // AddComponent runs Awake immediately, which sets instance before the lines below use it.
      updaterGameObject.AddComponent<ResourceUpdater>();
    }

    // Set before the AddDownload below, because AddDownload copies RootPath into the request.
    instance.RootPath = updateFileURL;
    instance._currentFileList = currentFileList;

    if (instance._currentFileList == null)
    {
      // A null list becomes empty, so every new entry then counts as changed and is downloaded.
      instance._currentFileList = new Dictionary<string, FileListInfoGenerator.FileInfoData>();
    }

    // 下載更新訊息
    instance.AddDownload(new OnLoadFinish(instance.OnUpdateInfoDownloaded), "xml/update_info.xml");
  }

  public void OnUpdateInfoDownloaded(WWW www, WWWErrorType error, DownloadInfo info)
  {
    // On failure the list stays empty, and AddUpdateFiles then prunes every restored name and
    // finishes at once, so the update ends without downloading any file.
    List<FileListInfoGenerator.FileInfoData> list = new List<FileListInfoGenerator.FileInfoData>();

    if (error == WWWErrorType.None)
    {
      FileListInfoGenerator.FileInfoData[] fileInfo = DataUtility.DeserializeObject<FileListInfoGenerator.FileInfoData[]>(www.text);
      list.AddRange(fileInfo);
      // 寫檔
      System.IO.File.WriteAllText(ResourceCenter.LocalUpdateInfoPath, www.text, System.Text.Encoding.UTF8);
      ResourceCenter.LoadFileList();
    }

    // Set on success and on failure alike.
    IsUpdateInfoReady = true;
    AddUpdateFiles(list);
  }

  //更新檔案 (每個)
  public void UpdateFileLoaded(WWW www, WWWErrorType error, DownloadInfo info)
  {
    // Runs once for each updated file. The name is removed before any check, so a failed or
    // rejected file still counts as handled and cannot keep the update open.
    FileListInfoGenerator.FileInfoData fileInfoData;

    var noExtName = Path.GetFileNameWithoutExtension(info.FileName);
    foreach (var f in _newFileList.Values)
    {
      if (f.RelatedPath.Replace("\\", "/").TrimStart('/') == info.FileName)
      {
        noExtName = f.Name;
      }
    }
    if (_newFileList.TryGetValue(noExtName, out fileInfoData) == true)
    {
      this.UpdateFileNames.Remove(noExtName);
      string outputFile = ResourceCenter.LocalGameFilePath + fileInfoData.RelatedPath;

      // Nothing is written when the combined path resolves outside LocalGameFilePath.
      if (!IsInsideFolder(ResourceCenter.LocalGameFilePath, outputFile))
      {
        CommonFunction.DebugError(" UpdateFileLoaded : path outside game folder : " + fileInfoData.RelatedPath);
      }
      else if (error != WWWErrorType.None || www == null)
      {
        CommonFunction.DebugError(" UpdateFileLoaded : download failed : " + info.FileName + " , Error " + error);
      }
      else
      {
        string directory = Path.GetDirectoryName(outputFile);

        // Creates missing folders first, because WriteAllBytes does not create them.
        if (!Directory.Exists(directory))
        {
          Directory.CreateDirectory(directory);
        }

        System.IO.File.WriteAllBytes(outputFile, www.bytes);
      }
    }

    // When this file was the last outstanding one, the update ends here.
    if (this.UpdateFileNames.Count == 0) // => 無須更新
    {
      //更新方法
      OnUpdateFinished();
    }
  }

  private static bool IsInsideFolder(string baseFolder, string path)
  {
    // An empty base means the current directory. The trailing separator stops "/game" from
    // accepting "/game2/x". Example: base "/data/game" with path "/data/game/../x" resolves to
    // "/data/x" and is rejected.
    string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
    if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
    {
      root += Path.DirectorySeparatorChar;
    }

    string fullPath = Path.GetFullPath(path);
    // The comparison is ordinal, so it is case-sensitive.
    return fullPath.StartsWith(root, System.StringComparison.Ordinal);
  }

  private void AddUpdateFiles(List<FileListInfoGenerator.FileInfoData> fileInfo)
  {
    if (fileInfo != null)
    {
      foreach (FileListInfoGenerator.FileInfoData newFile in fileInfo)
      {
        if (newFile != null && !string.IsNullOrEmpty(newFile.RelatedPath))
        {
          // Lost entries are skipped before they are added to _newFileList, so the prune below
          // also drops any restored name for them.
          if (newFile.FileState == FileListInfoGenerator.eFileDataState.Lost)
          {
            continue;
          }

          if (!_newFileList.ContainsKey(newFile.Name))
          {
            _newFileList.Add(newFile.Name, newFile);
          }

          // 比對舊檔案
          string currFilePath = ResourceCenter.LocalGameFilePath + newFile.RelatedPath;

          FileListInfoGenerator.FileInfoData currFile;
          // Queued when any of three conditions holds: the local file is missing, the lowercased
          // name is not in the current list, or the MD5 values differ. Example: the file exists,
          // "UI" is found as "ui", but its MD5 differs, so "UI" is queued.
          if (!System.IO.File.Exists(currFilePath) || !_currentFileList.TryGetValue(newFile.Name.ToLower(), out currFile) || currFile.MD5 != newFile.MD5)
          {
            if (!UpdateFileNames.Contains(newFile.Name))
              UpdateFileNames.Add(newFile.Name);
          }
        }
      }

      // Drops restored names that no longer appear in the new list, so they cannot keep the update
      // open.
      UpdateFileNames.RemoveWhere(n => !_newFileList.ContainsKey(n));
      // 下載檔案
      FileListInfoGenerator.FileInfoData _fileInfoData;
      foreach (var fileName in UpdateFileNames)
      {
        if (_newFileList.TryGetValue(fileName, out _fileInfoData))
        {
          // Each file is requested by its RelatedPath, with UnloadAll release and UpdateFileLoaded
          // as the callback.
          this.AddDownload(new OnLoadFinish(this.UpdateFileLoaded), 0, _fileInfoData.RelatedPath, AssetbundleReleaseType.UnloadAll);
        }
      }

      // When nothing needs downloading, the update finishes immediately.
      if (this.UpdateFileNames.Count == 0) // => 無須更新
      {
        //更新方法
        OnUpdateFinished();
      }
    }
  }

  private void OnUpdateFinished()
  {
    // The saved list is cleared first, so a restart does not resume a finished update.
    ClearUpdateFileName();

    if (onUpdateFinished != null)
    {
      onUpdateFinished();
    }

    // Triggers OnDestroy, which may also remove the host object. From then on, IsUpdating and the
    // count and progress getters report no update.
    Destroy(this);
  }

  void OnApplicationPause(bool pauseStatus)
  {
    SaveUpdateFileName();
  }

  void OnApplicationQuit()
  {
    SaveUpdateFileName();
  }

  private void SaveUpdateFileName()
  {
    // Writes one name per line, the format LoadUpdateFileName reads.
    StringBuilder sb = new StringBuilder();

    foreach (var fileName in UpdateFileNames)
    {
      sb.AppendLine(fileName);
    }

    PlayerPrefs.SetString(UPDATE_FILE_LIST_KEY, sb.ToString());
    PlayerPrefs.Save();
  }

  private void LoadUpdateFileName()
  {
    string saveList = PlayerPrefs.GetString(UPDATE_FILE_LIST_KEY, string.Empty);

    if (!string.IsNullOrEmpty(saveList))
    {
      UpdateFileNames.Clear();
      StringReader reader = new StringReader(saveList);
      string fileName;
      // Reading stops at the end of the text or at the first empty line. Lines that are only
      // whitespace are trimmed and skipped below.
      while (!string.IsNullOrEmpty((fileName = reader.ReadLine())))
      {
        fileName = fileName.Trim();

        if (string.IsNullOrEmpty(fileName))
          continue;

        if (!UpdateFileNames.Contains(fileName))
          UpdateFileNames.Add(fileName);
      }
    }
  }

  private void ClearUpdateFileName()
  {
    // An empty string, which LoadUpdateFileName ignores.
    PlayerPrefs.SetString(UPDATE_FILE_LIST_KEY, string.Empty);
    PlayerPrefs.Save();
  }

  public static void AddFinishAction(System.Action action)
  {
    // Removing first keeps a delegate from being registered twice; calling AddFinishAction(f)
    // twice still runs f once.
    onUpdateFinished -= action;
    onUpdateFinished += action;
  }

  public static void DelFinishAction(System.Action action)
  {
    onUpdateFinished -= action;
  }
}
