/*
 * Shared loading types: key interfaces for dictionary and group lookup, codes for error, host and
 * read state, and DownloadInfo. DownloadInfo carries request settings and the OnLoadFinish
 * callback, which receives the WWW object, an error code and a DownloadInfo.
 */
using UnityEngine;

public interface DataGroupIDInterFace<T> {
    T GetGroupKey();
}

public interface DataIDInterFace<T> {
    T GetDictionaryKey();
}

/// <summary>
/// Values start at one, so a zeroed field is not None.
/// </summary>
public enum WWWErrorType {
    None = 1,
    NotFound = 2,
    AccessFailed = 3,
}

public enum FileHostKind {
    Facebook,
    GameFile,
    DiskGameFile,
}

public enum ReadDataState {
    Unload,
    Loading,
    ReadError,
    HaveLoad,
}

public delegate void OnLoadFinish(WWW component, WWWErrorType error, DownloadInfo info);

/// <summary>
/// This is a struct, so assigning or passing it copies every field.
/// </summary>
public struct DownloadInfo {
    public bool FromInternet;
    public int Priority;
    public int Version;
    public string RootPath;
    public OnLoadFinish OnLoaded;
    public string FileName;
    public int Flag;
}
