using UnityEngine;

// Replies whose fields are PlayerData keys: buy, updateplayerdata, depositreward, adreward, buyrandomeffectitem.
public class PlayerDataResult : IProcessJsonResult {
    public void ProcessResult(JsonHelper jsonData) {
        object errorText = jsonData["error"];
        if (errorText != null) {
            UnitySingleton<DebugManager>.Instance.LogError(errorText.ToString());
            return;
        }
        SharedMsgUI.Instance.Closed();
        UnitySingleton<GameManager>.Instance.UpdatePlayerData(jsonData.ContentDictionary);
        UnitySingleton<UIManager>.Instance.ReflashUI(UIType.Main);
        object rewardID = jsonData["rewardID"];
        if (rewardID != null && DepositRewardUI.Instance != null)
            DepositRewardUI.Instance.ButtonStatus(System.Convert.ToUInt16(rewardID), System.Convert.ToBoolean(jsonData["rewardIsGot"]));
    }
}
