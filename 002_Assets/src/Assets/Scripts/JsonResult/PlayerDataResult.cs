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
    }
}
