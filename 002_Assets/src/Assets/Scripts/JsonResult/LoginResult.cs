/*
 * Applies the login response. A defined error id shows a localized message, and for an invalid
 * guest id or Facebook token the message offers a retry through guest or Facebook login. On
 * success it starts the asset update and applies server time, daily reward and activity mail. It
 * then stores the player record and tokens and loads the player's own rank. Finally it moves to
 * the start screen or down the tutorial path.
 */
using static SpeedRunning.Schema.Json.LoginResponseSchema;
using System;
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class LoginResult : IProcessJsonResult {
    private static EventDelegate.Callback ll;
    private static EventDelegate.Callback lm;

    /// <summary>
    /// Initialised to true, so a new player has the tutorial skipped and goes straight to the start
    /// screen unless this is changed.
    /// </summary>
    private bool SkipTutorial = true;

    public void ProcessResult(JsonHelper jsonData) {
        object errorText = jsonData["error"];
        if (errorText != null) {
            JsonHelper errorReponse = new JsonHelper(errorText);
            int errorIndex = Convert.ToInt32(errorReponse["errid"]);
            // Error ids not defined in LoginError produce no message at all; a defined id indexes
            // the current language's predefined message table directly.
            if (Enum.IsDefined(typeof(LoginError), errorIndex)) {
                string errormessage = StringIdConst.PreDefinedMsgs[StringData.LanguageSettingIndex][errorIndex];
                string btn = "OK";
                EventDelegate.Callback callback = null;
                switch ((LoginError)errorIndex) {
                case LoginError.GuidInvalid:
                    callback = () => {
                        // Clearing both tokens first means the retry starts from an empty stored
                        // guest id and an empty access token.
                        PlayerPrefs.SetString("token-guest", string.Empty);
                        PlayerPrefs.SetString("token-access", string.Empty);
                        UnitySingleton<ServerRequest>.Instance.GuestLogin();
                    };
                    break;
                case LoginError.FbTokenInvalid:
                    callback = () => { UnitySingleton<ServerRequest>.Instance.FBLogin(); };
                    break;
                }
                SharedMsgUI.Instance.AddMsgToMainThread(errormessage, btn, callback);
            }
        } else {
            ResourceCenter.InitialInstance(ResourceCenter.AssetbundleUrl);
            ResourceCenter.StartUpdate();
            UnitySingleton<GameManager>.Instance.FinishFileUpdate();

            object servertime = jsonData["time"];
            if (servertime != null) {
                DateTime gametime;
                // If the time text does not parse, gametime stays at DateTime's default value, and
                // that value is what gets applied.
                DateTime.TryParse(servertime as string, out gametime);
                UnitySingleton<GameManager>.Instance.InitServerLoginTime(gametime);
            }
            object DailyRewardjson = jsonData["dailyreward"];
            if (DailyRewardjson != null) {
                // The field must hold a boxed bool; any other type fails the cast.
                UnitySingleton<GameManager>.Instance.InitDailyReward((bool)DailyRewardjson);
            }
            UnitySingleton<GameManager>.Instance.IniActivityMail();

            object PlayerData = jsonData["user"];
            if (PlayerData != null) {
                // The user record is itself a JSON string. An empty FbId marks a guest login,
                // which stores the guid as the guest token; a Facebook login also refreshes rank
                // and the game completion count.
                JsonHelper PData = new JsonHelper(Json.Deserialize(PlayerData as string));
                string guid = (string)PData["Guid"];
                string fID = (string)PData["FbId"];
                object aToken = PData["AccessToken"];
                if (string.IsNullOrEmpty(fID)) {
                    if (guid != null) {
                        PlayerPrefs.SetString("token-guest", guid);
                        UnitySingleton<GameManager>.Instance.UpdatePlayerData(PData.ContentDictionary);
                        Debug.Log("Guest login success!");
                    }
                } else {
                    Debug.Log("FB login success with id: " + fID);
                    UnitySingleton<GameManager>.Instance.UpdatePlayerData(PData.ContentDictionary);
                    UnitySingleton<GameManager>.Instance.UpdateMyRank();
                    UnitySingleton<GameManager>.Instance.UpdateGameCompleteCount();
                }

                if (aToken != null) {
                    // The access token is saved for either login type whenever it is present.
                    PlayerPrefs.SetString("token-access", aToken as string);
                }
            }

            object Jmyrank = jsonData["myrank"];
            if (Jmyrank != null) {
                var list = Json.Deserialize(Jmyrank as string) as List<object>;
                if (list != null && list.Count > 0) {
                    // Only the first entry of the myrank list is used.
                    Dictionary<string, object> playerdata = list[0] as Dictionary<string, object>;
                    UnitySingleton<GameManager>.Instance.UpdateMyRank(playerdata);
                }
            }

            object isnewplayer = jsonData["newuser"];
            bool isnew = isnewplayer != null ? (bool)isnewplayer : false;

            int tutorialdone = PlayerPrefs.GetInt("tutorial_done");
            // PlayerPrefs.GetInt returns 0 when tutorial_done was never set, so a first run on a
            // device is treated like a new user.
            if (isnew || tutorialdone == 0) {
                if (!SkipTutorial)
                    UnitySingleton<TutorialManager>.Instance.StartTutorial();
                else {
                    UnitySingleton<TutorialManager>.Instance.SkipTutorial();
                    UnitySingleton<GameManager>.Instance.ChangeToScene("StartScreen");
                }
            } else {
                UnitySingleton<GameManager>.Instance.ChangeToScene("StartScreen");
            }
        }
    }
}
