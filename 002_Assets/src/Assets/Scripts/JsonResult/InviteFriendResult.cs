/*
 * Applies the result of a friend invitation. An error string is logged, and an explicit false
 * result stops processing. Otherwise each optional section is handled on its own: the
 * invited-friends list replaces the stored list and disables the last clicked invite button. The
 * reward list is applied key by key, a reward id triggers a notice naming the gift, and rewardgot
 * is stored as the invite reward state.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class InviteFriendResult : IProcessJsonResult {
    #region IProcessJsonResult implementation

    private static Dictionary<string, int> li;

    public void ProcessResult(JsonHelper jsonData) {
        object errorText = jsonData["error"];
        if (errorText != null) {
            if (!string.IsNullOrEmpty(errorText as string)) {
                UnitySingleton<DebugManager>.Instance.LogError(errorText as string);
            }
        } else {
            object result = jsonData["result"];
            // A missing result is treated as success; only a present false ends processing, and a
            // value that is not a bool fails the cast.
            if (result != null && (bool)result == false)
                return;

            object jsonString = jsonData["invitedfriendslist"];
            if (jsonString != null) {
                // The list arrives as a JSON string and is stored as the deserialised list, which
                // is null if the text is not a JSON array.
                List<object> fuids = Json.Deserialize(jsonString as string) as List<object>;
                GameManager gm = UnitySingleton<GameManager>.Instance;
                gm.UpdatePlayerData(new Dictionary<string, object> { { "InvitedFriends", fuids } });

                if (FriendInviteDisplayer.CurrentClickedButton != null) {
                    FriendInviteDisplayer.CurrentClickedButton.isEnabled = false;
                }
                Debug.Log("invited firends: " + (fuids != null && fuids.Count > 0 ? fuids[0] : null));
            }

            object rewardjson = jsonData["rewardlist"];
            if (rewardjson != null) {
                Dictionary<string, object> RewardKvs = Json.Deserialize(rewardjson as string)
                    as Dictionary<string, object>;
                // Each server reward key is translated by the helper below and applied as its own
                // single-entry update.
                foreach (KeyValuePair<string, object> set in RewardKvs) {
                    UpdatePlayerData(set.Key, set.Value);
                }
                Debug.Log("reward items : " + RewardKvs.Count);
            }

            object receiveranking = jsonData["rewardid"];
            if (receiveranking != null) {
                int rid = System.Convert.ToInt32(receiveranking);
                // Only reward ids of zero or above are looked up and announced.
                if (rid > -1) {
                    var rewardData = DataTableManager.GetData(EnumDataTables.FriendGift, rid) as FriendGiftData;
                    string rewardName = string.Empty;
                    // The gift type picks where the display name comes from: types 1 to 3 look up
                    // the skateboard, treasure or character table by FriendGiftID, and types 4 to
                    // 6 use fixed strings. Type 0 or any other value leaves the name empty.
                    switch (rewardData.FriendGifttype) {
                    case 0:
                        break;
                    case 1:
                        var skb = DataTableManager.GetData(EnumDataTables.Skateboard, rewardData.FriendGiftID)
                            as SkateboardData;
                        rewardName = DataTableManager.GetString(skb.SkateboardNAME);
                        break;
                    case 2:
                        var tsb = DataTableManager.GetData(EnumDataTables.Treasure, rewardData.FriendGiftID)
                            as TreasureData;
                        rewardName = DataTableManager.GetString(tsb.TreasureNAME);
                        break;
                    case 3:
                        var characer = DataTableManager.GetData(EnumDataTables.Character, rewardData.FriendGiftID)
                            as CharacterData;
                        rewardName = DataTableManager.GetString(characer.HumanNAME);
                        break;
                    case 4:
                        rewardName = DataTableManager.GetString((ushort)5158);
                        break;
                    case 5:
                        rewardName = DataTableManager.GetString((ushort)5159);
                        break;
                    case 6:
                        rewardName = DataTableManager.GetString((ushort)5311);
                        break;
                    default:
                        break;
                    }

                    // With an empty name the text still carries the count, for example " X 5".
                    string info = rewardName + " X " + rewardData.FriendGiftNumber;

                    RewardNotifyManager.Instance.Show(DataTableManager.GetString((ushort)5085),
                        RewardNotifyUI.IconType.Gift, 0, rewardData.IconID, info, null);
                }
            }

            object RewardItemType = jsonData["rewardgot"];
            if (RewardItemType != null) {
                int RITypa = System.Convert.ToInt32(RewardItemType);
                GameManager gm = UnitySingleton<GameManager>.Instance;
                gm.UpdatePlayerData(new Dictionary<string, object> { { "InviteReward", RITypa } });
            }
        }
    }

    /// <summary>
    /// Maps a server reward key to the player-data field it updates. A key outside the seven listed
    /// cases leaves the name empty, so the value is passed on under an empty key.
    /// </summary>
    private void UpdatePlayerData(string key, object value) {
        string name = string.Empty;
        switch (key) {
        case "key_skateboard":
            name = "SkateBoards";
            break;
        case "key_treasure":
            name = "Treasures";
            break;
        case "key_character":
            name = "Characters";
            break;
        case "key_goldcoin":
            name = "GoldCoin";
            break;
        case "key_jewel":
            name = "Jewel";
            break;
        case "key_ap":
            name = "Ap";
            break;
        case "key_giftpoint":
            name = "GiftPoint";
            break;
        default:
            break;
        }

        GameManager gm = UnitySingleton<GameManager>.Instance;
        gm.UpdatePlayerData(new Dictionary<string, object> { { name, value } });
    }
    #endregion
}
