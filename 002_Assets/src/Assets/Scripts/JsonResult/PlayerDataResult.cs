/*
 * Applies a server reply that carries player data. An error field is only logged and stops
 * everything. Otherwise the shared dialog closes, GameManager takes the reply's fields, and the
 * main screen is redrawn. After that, optional fields drive follow-up screens: the deposit reward
 * button, the summon animation, the pet screens through ShowPet, and the treasure screens.
 */
using SpeedRunning.Schema.Json;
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
        // This runs before the lookups below, which read skateboards and treasures back from
        // GameManager after this update.
        UnitySingleton<GameManager>.Instance.UpdatePlayerData(jsonData.ContentDictionary);
        UnitySingleton<UIManager>.Instance.ReflashUI(UIType.Main);
        object rewardID = jsonData["rewardID"];
        if (rewardID != null && DepositRewardUI.Instance != null)
            DepositRewardUI.Instance.ButtonStatus(System.Convert.ToUInt16(rewardID), System.Convert.ToBoolean(jsonData["rewardIsGot"]));
        // a draw plays the summon, then a pet got shows as new or gone up a level; a pet's level-up shows it upgraded
        object egg = jsonData[BuyResponseSchema.BuySkateboardResultToken];
        if (egg != null)
            SummonAniPlayer.Instance.SetSummonResult(egg.ToString(), jsonData[BuyResponseSchema.NewResultToken].ToString(),
                egg.ToString() == BuyResponseSchema.BuySkateboardResultSkateboardType ? ShowPet : (System.Action<object>)null);
        object levelUpSkateboardID = jsonData[UpdatePlayerDataResponseSchema.LevelUpSkateboardID];
        if (levelUpSkateboardID != null)
            ShowPet(levelUpSkateboardID);
        // the treasure screens redraw what the reply changed
        UIManager ui = UnitySingleton<UIManager>.Instance;
        object upgradeTreasureID = jsonData[UpdatePlayerDataResponseSchema.UpgradeTreasureIdToken];
        if (upgradeTreasureID != null)
            ui.TreasureUpgradeUI.GetComponent<TreasureUpgradeUI>().RefreshIconUI(UnitySingleton<GameManager>.Instance.GetTreasure(System.Convert.ToUInt16(upgradeTreasureID)));
        // Equals is called on the constant, so a reply with no type field compares against null
        // and gives false instead of throwing.
        if (UpdatePlayerDataResponseSchema.SellTreasureType.Equals(jsonData[UpdatePlayerDataResponseSchema.TypeToken]))
            ui.TreasureBoxUI.GetComponent<TreasureBoxUI>().RefreshTreasureBox();
    }

    static void ShowPet(object skateboardID) {
        Skateboard skateboard = UnitySingleton<GameManager>.Instance.GetSkateboard(System.Convert.ToUInt16(skateboardID));
        UIManager ui = UnitySingleton<UIManager>.Instance;
        // Level 1 counts as a newly got pet; any higher level is shown as an upgrade.
        if (skateboard.Level == 1) {
            ui.ShowUI(UIType.GetNewPetUI);
            ui.GetNewPetUI.GetComponent<GetNetPetUI>().SetSkateboard(skateboard);
        } else {
            ui.ShowUI(UIType.GetUpgradePetUI);
            ui.GetUpgradePetUI.GetComponent<GetUpgradePetUI>().SetSkateboard(skateboard);
        }
    }
}
