/*
 * Applies a treasure slot unlock. It acts only when unlockslot is present, result is true and the
 * slot is 1, 2 or 3. The matching slot flag is set to 1 and its panel unlocked, then any returned
 * gold and jewel totals are applied. Each drop in money or diamonds is reported to analytics as a
 * loss, and a short confirmation is shown. Error strings are logged, and every other case returns
 * silently.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TreasureSlotUnlockResult : IProcessJsonResult {
    private const ushort CongratulationStringId = 5085;
    private const ushort GetInfoStringId = 5279;

    #region IProcessJsonResult implementation

    public void ProcessResult(JsonHelper jsonData) {
        var errorText = jsonData["error"];
        if (errorText != null) {
            if (!string.IsNullOrEmpty(errorText as string)) {
                UnitySingleton<DebugManager>.Instance.LogError(errorText as string);
            }
        } else {
            var unlockJson = jsonData["unlockslot"];

            if (unlockJson != null) {
                var isSucess = jsonData["result"];
                // A missing result counts as failure, so the slot is unlocked only on an explicit
                // true.
                bool success = isSucess != null ? (bool)isSucess : false;
                if (!success) {
                    return;
                }

                uint unlockSlot = Convert.ToUInt32(unlockJson);

                // Any other slot number, including 0, ends processing before any state or UI
                // changes.
                if (unlockSlot != 1 && unlockSlot != 2 && unlockSlot != 3) {
                    return;
                }

                var ui = UnitySingleton<UIManager>.Instance.TreasureUI.GetComponent<TreasureUI>();
                // Slots 1, 2 and 3 map to the left, center and right panels of the treasure UI.
                switch (unlockSlot) {
                case 1:
                    UnitySingleton<GameManager>.Instance.UpdatePlayerData(new Dictionary<string, object>() {
                        { "TreasureUseSlot1", 1 },
                    });
                    ui.LeftPanelUnlock();
                    break;
                case 2:
                    UnitySingleton<GameManager>.Instance.UpdatePlayerData(new Dictionary<string, object>() {
                        { "TreasureUseSlot2", 1 },
                    });
                    ui.CenterPanelUnlock();
                    break;
                case 3:
                    UnitySingleton<GameManager>.Instance.UpdatePlayerData(new Dictionary<string, object>() {
                        { "TreasureUseSlot3", 1 },
                    });
                    ui.RightPanelUnlock();
                    break;
                }


                var goldcoin = jsonData["GoldCoin"];
                var jewel = jsonData["Jewel"];
                // Captured after the slot flag is set but before the currency updates, so the
                // comparisons below measure only the cost of this unlock.
                uint originalMoney = UnitySingleton<GameManager>.Instance.Money;
                uint originalDiamond = UnitySingleton<GameManager>.Instance.Diamond;

                // Each currency is updated only when the response carries it, which leaves the
                // other unchanged.
                if (goldcoin != null) {
                    UnitySingleton<GameManager>.Instance.UpdatePlayerData(
                        new Dictionary<string, object>() { { "GoldCoin", jsonData["GoldCoin"] }, }
                    );
                }
                if (jewel != null) {
                    UnitySingleton<GameManager>.Instance.UpdatePlayerData(new Dictionary<string, object>() {
                        { "Jewel", jsonData["Jewel"] },
                    });
                }

                // Only decreases are reported; for example, 500 gold before and 300 after reports
                // a loss of 200 with a balance of 300. Gold and jewels are checked separately, so
                // both can be reported.
                if (originalMoney > UnitySingleton<GameManager>.Instance.Money) {
                    double changedValue = originalMoney - UnitySingleton<GameManager>.Instance.Money;
                    DCCoin.lost("TreasureSlotUnlock", "GoldCoinToken", changedValue,
                        UnitySingleton<GameManager>.Instance.Money);
                    Debug.Log("LostMoney_TreasureSlotUnlock");
                }

                if (originalDiamond > UnitySingleton<GameManager>.Instance.Diamond) {
                    double changedValue = originalDiamond - UnitySingleton<GameManager>.Instance.Diamond;
                    DCCoin.lost("TreasureSlotUnlock", "JewelToken", changedValue,
                        UnitySingleton<GameManager>.Instance.Diamond);
                    Debug.Log("LostDiamond_TreasureSlotUnlock");
                }
                SharedMsgUI.Instance.ShowMsg(DataTableManager.GetString((ushort)5385), 1.0f, true);
            }
        }
    }
    #endregion
}
