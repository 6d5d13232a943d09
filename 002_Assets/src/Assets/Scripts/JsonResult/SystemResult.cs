/*
 * Turns a system notice code into a message dialog, and codes not defined in SysType are ignored.
 * A file version notice offers an update check to the given version. An expired token clears the
 * access token and returns to the login screen unless already there.
 */
using System;
using static SpeedRunning.Schema.Json.SystemResponseSchema;
using UnityEngine;

public class SystemResult : IProcessJsonResult {
    private static EventDelegate.Callback lp;

    public void ProcessResult(JsonHelper jsonData) {
        int stcode = Convert.ToInt32(jsonData["st"]);
        if (!Enum.IsDefined(typeof(SysType), stcode))
            return;

        SysType type = (SysType)stcode;
        // Messages are indexed one past the code, so code 2 shows entry 3 of the current
        // language's table.
        string message = StringIdConst.PreDefinedMsgs[StringData.LanguageSettingIndex][stcode + 1];

        string btn = "OK";
        EventDelegate.Callback cb = null;

        switch (type) {
        case SysType.AppVerTooOld:
            string link = jsonData["storeurl"].ToString();
            break;
        case SysType.FileVerTooOld:
            int latestFileVersion = Convert.ToInt32(jsonData["fv"]);
            cb = () => {
                UnitySingleton<GameManager>.Instance.StartCheckUpdate(latestFileVersion);
            };
            break;
        case SysType.TokenExpired:
            cb = () => {
                PlayerPrefs.DeleteKey("token-access");
                if (UnitySingleton<SceneManager_OLD>.Instance.CurrentSceneName != "LoginScreen") {
                    UnitySingleton<GameManager>.Instance.ChangeToScene("LoginScreen");
                    UnitySingleton<FBManager>.Instance.Init();
                }
            };
            break;
        default:
            break;
        }

        // Every defined code shows a dialog; only the file version and token cases attach an
        // action to its button.
        SharedMsgUI.Instance.AddMsgToMainThread(message, btn, cb);
    }
}
