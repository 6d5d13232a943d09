/*
 * Handles the friend-score response: on success the "friends" field, a JSON string, is parsed into
 * a dictionary and handed to the game manager as rank data.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class FriendScoreResult : IProcessJsonResult {
    #region IProcessJsonResult implementation

    public void ProcessResult(JsonHelper jsonData) {
        object errorText = jsonData["error"];
        if (errorText != null) {
            // An error value that is not a non-empty string, such as a nested object, is dropped
            // without logging, and the success branch is still skipped.
            if (!string.IsNullOrEmpty(errorText as string)) {
                UnitySingleton<DebugManager>.Instance.LogError(errorText as string);
            }
        } else {
            object jsonString = jsonData["friends"];
            if (jsonString != null) {
                var friends = Json.Deserialize(jsonString as string) as Dictionary<string, object>;
                UnitySingleton<GameManager>.Instance.InitRankData(friends);
            }
        }
    }
    #endregion
}
