using System.Collections.Generic;
using UnityEngine;

// Reply to EnterLevel: the server took the AP and the ordered items' price; the run starts.
public class PlayGameResult : IProcessJsonResult {
    const float StartAfterSeconds = 6f;

    public void ProcessResult(JsonHelper jsonData) {
        object errorText = jsonData["error"];
        if (errorText != null) {
            UnitySingleton<ServerRequest>.Instance.FinishEnterLevel();
            UnitySingleton<DebugManager>.Instance.LogError(errorText.ToString());
            if (errorText.Equals("not enough ap"))
                SharedMsgUI.Instance.ShowNotEnoughHeart();
            return;
        }
        GameManager gm = UnitySingleton<GameManager>.Instance;
        gm.UpdatePlayerData(new Dictionary<string, object> {
            { "Ap", jsonData["Ap"] },
            { "ApFullTime", jsonData["fulltime"] },
            { "Jewel", jsonData["Jewel"] },
            { "GoldCoin", jsonData["GoldCoin"] },
        });
        MultiplayerManager mm = MultiplayerManager.Instance;
        if (mm.IsConnected) return; // a room's run: OnStartGame has loaded the level
        UnitySingleton<LevelManager>.Instance.ResetBeginScene();
        UnitySingleton<LevelManager>.Instance.InitRandomScene();
        gm.ChangeToScene(gm.StartLevelName);
        // A single-player run: the player in an offline room, as the tutorial makes it, and the countdown's start time.
        mm.OfflineMode = true;
        mm.CreateOffLineRoom();
        mm.OnRoomPropertiesChange(StartAfterSeconds, 1, string.Empty);
    }
}
