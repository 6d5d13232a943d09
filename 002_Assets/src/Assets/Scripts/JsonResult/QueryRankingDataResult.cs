/*
 * Refreshes the global ranking page from a ranking query: the playerscores list goes to the global
 * scores, and the first myrank entry becomes the player's own rank. The page is redrawn even when
 * both fields are absent.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class QueryRankingDataResult : IProcessJsonResult {
    #region IProcessJsonResult implementation

    public void ProcessResult(JsonHelper jsonData) {
        object errorText = jsonData["error"];
        if (errorText != null) {
            if (!string.IsNullOrEmpty(errorText as string)) {
                UnitySingleton<DebugManager>.Instance.LogError(errorText as string);
            }
        } else {
            object jsonString = jsonData["playerscores"];
            object myRank = jsonData["myrank"];

            // Both fields are JSON strings; text that does not deserialise to a list is ignored.
            if (jsonString != null) {
                var playerscores = Json.Deserialize(jsonString as string) as List<object>;
                if (playerscores != null) {
                    UnitySingleton<GameManager>.Instance.UpdateGlobalScores(playerscores);
                }
            }

            if (myRank != null) {
                var list = Json.Deserialize(myRank as string) as List<object>;
                if (list != null && list.Count > 0) {
                    // Only the first entry is used, and an empty list leaves the stored rank
                    // unchanged.
                    Dictionary<string, object> playerdata = list[0] as Dictionary<string, object>;
                    UnitySingleton<GameManager>.Instance.UpdateMyRank(playerdata);
                }
            }

            GlobalRankingUI ui = UnitySingleton<UIManager>.Instance.GlobalRankingUI.GetComponent<GlobalRankingUI>();
            ui.RefreshRankPage();
        }
    }
    #endregion
}
