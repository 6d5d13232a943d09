/*
 * Applies an attribute upgrade: the kind code picks which bonus level to update, the new gold
 * amount and that level are applied together, and a short confirmation is shown.
 */
using System;
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class StrengthenAttributeResult : IProcessJsonResult {
    #region IProcessJsonResult implementation

    public void ProcessResult(JsonHelper jsonData) {
        object errorText = jsonData["error"];
        // Cleared before any check, so the lock is released on error, on an unknown kind and on
        // success alike.
        ServerRequest.StrengthenAttributeLock = false;

        if (errorText == null) {

            string type = string.Empty;
            byte kind = System.Convert.ToByte(jsonData["kind"]);
            // Kinds 0, 1 and 2 select the hp, balloon and coin bonus levels; any other kind logs
            // an error and returns with no update.
            switch (kind) {
            case 0:
                type = "HpBonusLevel";
                break;
            case 1:
                type = "BallonBonusLevel";
                break;
            case 2:
                type = "CoinBonusLevel";
                break;
            default:
                UnitySingleton<DebugManager>.Instance.LogError("Kind Error");
                return;
            }

            GameManager gm = UnitySingleton<GameManager>.Instance;
            gm.UpdatePlayerData(new Dictionary<string, object> {
                { "GoldCoin", jsonData["GoldCoin"] },
                { type, jsonData["level"] }
            });

            UnitySingleton<UIManager>.Instance.ReflashUI(UIType.Main);

            SharedMsgUI.Instance.ShowMsg(DataTableManager.GetString((ushort)5064), 1f, true);
        } else {
            Debug.Log(errorText);
        }
    }
    #endregion
}
