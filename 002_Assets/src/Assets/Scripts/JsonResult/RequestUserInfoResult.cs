/*
 * Fills a UserInfoData from the whole response dictionary through Util.toObject, caches it on the
 * server request object and then shows it; an error value is logged instead.
 */
using MiniJSON;
using UnityEngine;

public class RequestUserInfoResult : IProcessJsonResult {
    #region IProcessJsonResult implementation

    public void ProcessResult(JsonHelper jsonData) {
        object errorcode = jsonData["error"];
        if (errorcode == null) {
            UserInfoData data = new UserInfoData();
            data = Util.toObject<UserInfoData>(data, jsonData.ContentDictionary);
            UnitySingleton<ServerRequest>.Instance.CachUserInfo(data);
            UnitySingleton<UIManager>.Instance.ShowUserInfo(data);
        } else {
            UnitySingleton<DebugManager>.Instance.LogError(errorcode.ToString());
        }
    }
    #endregion
}
