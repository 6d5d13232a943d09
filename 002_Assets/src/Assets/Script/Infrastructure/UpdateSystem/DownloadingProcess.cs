/*
 * Wraps one file download described by a DownloadInfo. Work starts a WWW request for the info's
 * root path plus the file name with a time-stamped query. IsDone polls the request and records a
 * finish time, GetErrorType classifies the result, NotifyCallers passes the request and error type
 * to the info's OnLoaded, and FreeWWWComponent releases it. Progress is encoded in two timestamps:
 * SetHandlingFlag sets the start time and IsDone sets the finish time.
 */
using System;
using UnityEngine;


public class DownloadingProcess
{
    private DownloadInfo _info;

    private float _startDownloadingTime;
    private float _finishDownloadingTime;
    private WWW _wwwComponent;
    private AssetbundleReleaseType releaseFunction;

    private WWWErrorType _errorType = WWWErrorType.None;

    public DownloadingProcess(DownloadInfo info)
    {
        _info = info;

        _startDownloadingTime = 0f;
        _finishDownloadingTime = 0f;
    }


    public DownloadingProcess(DownloadInfo info, AssetbundleReleaseType releaseFunc) : this(info)
    {
        releaseFunction = releaseFunc;
    }


    //主要是作為ResourceProcess的優先度
    public int Priority
    {
        // Reads the priority from _info and returns 0 if that read throws.
        get
        {
            try
            {
                return _info.Priority;
            }
            catch
            {
                return 0;
            }
        }
        set { _info.Priority = value; }
    }


    /// <summary>
    ///     旗標，是否正被複數的download handle processor處理中
    /// </summary>
    public bool IsWorking =>
        _startDownloadingTime > 0 && _finishDownloadingTime == 0f;


    public int VersionNumber => Info.Version;


    /// <summary>
    ///     是否已經被處理過？
    /// </summary>
    public bool AlreadyWorked =>
        _startDownloadingTime > 0;


    /// <summary>
    ///     不需下載的原始檔案檔案，設置已經被處理且有被處理中，待IsDone判定為true時，可以刪除此物件
    /// </summary>
    public void SetHandlingFlag()
    {
        // Adding 1 keeps the value positive even when Time.time is 0, since AlreadyWorked and
        // IsWorking test for > 0.
        _startDownloadingTime = 1f + Time.time;
    }


    public void Work()
    {
        CommonFunction.DebugMsg(" 下載開始  Work() : " + URL);
        _wwwComponent = new WWW(URL);
    }


    public bool IsDone
    {
        get
        {
            try
            {
                // Once a finish time is recorded, later calls return true without touching the
                // request, even after FreeWWWComponent has cleared it.
                if (!CommonFunction.ValueEqual(_finishDownloadingTime, 0f)) return true;
                if (_wwwComponent == null)
                    return false;

                if (!_wwwComponent.isDone)
                    return false;

                // A request that finished without an error still counts as unfinished until
                // progress reaches 1. A request with an error finishes at once.
                if (string.IsNullOrEmpty(_wwwComponent.error)
                    && !CommonFunction.ValueEqual(1f, _wwwComponent.progress))
                    return false;

                _finishDownloadingTime = Time.time;
                return true;
            }
            catch (Exception e)
            {
                CommonFunction.DebugError("ResourceProcess.IsDone, " + e.Message);
                return false;
            }
        }
    }


    public DownloadInfo Info =>
        _info;


    public WWWErrorType GetErrorType
    {
        get
        {
            try
            {
                // Checked in this order: a null or empty error means None; text containing 404 or
                // a local-file open failure means NotFound; anything else, or no request at all,
                // means AccessFailed.
                if (_wwwComponent == null)
                    _errorType = WWWErrorType.AccessFailed;

                else if (_wwwComponent.error == null)
                    _errorType = WWWErrorType.None;

                else if (_wwwComponent.error == string.Empty)
                    _errorType = WWWErrorType.None;

                else if (_wwwComponent.error.Contains("404"))
                    _errorType = WWWErrorType.NotFound;

                else if (_wwwComponent.error.Contains("Couldn't open file"))
                    _errorType = WWWErrorType.NotFound;

                else //unknow
                    _errorType = WWWErrorType.AccessFailed;
            }
            catch
            {
                _errorType = WWWErrorType.AccessFailed;
            }

            return _errorType;
        }
    }


    public WWW WWWComponent =>
        _wwwComponent;


    /// <summary>
    ///     記憶體配重最佳化
    /// </summary>
    public void FreeWWWComponent()
    {
        try
        {
            if (_wwwComponent == null)
                return;

            // Only successful downloads that produced a bundle are unloaded. UnloadUnuse keeps the
            // objects loaded from it, UnloadAll destroys them, and other values leave the bundle
            // loaded.
            if (_wwwComponent.error == null && _wwwComponent.assetBundle != null)
            {
                switch (releaseFunction)
                {
                    case AssetbundleReleaseType.UnloadUnuse:
                        _wwwComponent.assetBundle.Unload(false);

                        break;

                    case AssetbundleReleaseType.UnloadAll:
                        _wwwComponent.assetBundle.Unload(true);

                        break;
                }
            }
        }
        catch (Exception e)
        {
            CommonFunction.DebugWarning(string.Format("try to unload assetbundle {0} error!!\n{1}\n{2}", _wwwComponent.url,
                e.Message, e.StackTrace));
        }
        finally
        {
            // Dispose runs only when there was no error, but the field is cleared either way.
            // Afterwards WWWComponent is null and GetErrorType reports AccessFailed, so
            // NotifyCallers must come first.
            if (_wwwComponent != null
                && string.IsNullOrEmpty(_wwwComponent.error))
            {
                _wwwComponent.Dispose();
            }
            _wwwComponent = null;
        }
    }


    public string URL =>
        _info.RootPath + RelatedPath;


    public string RelatedPath =>
        GetRelatedPath(_info.FileName);


    /// <summary>
    /// The query value comes from DateTime.Now.ToBinary, so each call yields a different string,
    /// and URL and RelatedPath change between reads.
    /// </summary>
    public static string GetRelatedPath(string fileName)
    {
        //資源ID後面加上當前時間，防止被遊戲內的cache換掉
        return fileName + string.Format("?tizfile={0}", DateTime.Now.ToBinary());
    }


    public void NotifyCallers()
    {
        // Logs and returns without calling anything when no OnLoaded handler is set.
        if (Info.OnLoaded == null)
        {
            CommonFunction.DebugError("Info.OnLoaded == null");
            return;
        }

        Info.OnLoaded(WWWComponent, GetErrorType, Info);
    }


    //binary檔案有加載方式是不含副檔名的
    public string NoExtFileName =>
        System.IO.Path.GetFileNameWithoutExtension(_info.FileName);


    public void SetVersion(int version)
    {
        _info.Version = version;
    }
}
