/*
 * Applies a server-side stat overwrite: when no error is present, six response fields are copied
 * under the player-data names the game manager expects and applied in one update.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class GoldenFingerResult : IProcessJsonResult {
    #region IProcessJsonResult implementation

    public void ProcessResult(JsonHelper jsonData) {
        object errorText = jsonData["error"];
        if (errorText != null) {
            if (!string.IsNullOrEmpty(errorText as string)) {
                UnitySingleton<DebugManager>.Instance.LogError(errorText as string);
            }
        } else {
            GameManager gm = UnitySingleton<GameManager>.Instance;
            // Server keys are lowercase and abbreviated, so gp becomes GiftPoint and apfulltime
            // becomes ApFullTime; a missing key is passed through as whatever the indexer returns
            // for it.
            var fingerDict = new Dictionary<string, object>();
            fingerDict.Add("Level", jsonData["level"]);
            fingerDict.Add("GoldCoin", jsonData["goldcoin"]);
            fingerDict.Add("Jewel", jsonData["jewel"]);
            fingerDict.Add("Ap", jsonData["ap"]);
            fingerDict.Add("GiftPoint", jsonData["gp"]);
            fingerDict.Add("ApFullTime", jsonData["apfulltime"]);
            gm.UpdatePlayerData(fingerDict);
            Debug.Log("設定成功");
        }
    }
    #endregion
}
