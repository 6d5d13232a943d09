/*
 * Finishes an in-app purchase after the server validates it. An error arrives as a nested object:
 * its platform and errorid are logged, and the errorid itself is shown as the dialog text. On
 * success the new jewel count is applied. A gift notice is shown when the bought store item
 * carries a gift, a payment is reported to analytics when an order id is present, and any rise in
 * diamonds is reported as a gain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IapValidateResult : IProcessJsonResult {
    /// <summary>
    /// String id of the format used for the gift notice; it takes the gift's name and its count as
    /// its two arguments.
    /// </summary>
    private const ushort IapGiftStringId = 5279;

    #region IProcessJsonResult implementation

    public void ProcessResult(JsonHelper jsonData) {
        object temp = jsonData["error"];
        if (temp != null) {
            var ErrorJson = new JsonHelper(temp as Dictionary<string, object>);
            var platform = Convert.ToString(ErrorJson["platform"]);
            var code = Convert.ToString(ErrorJson["errorid"]);
            Debug.Log(string.Format("<color=cyan>{0}</color> platform got error <color=red>{1}</color>", platform, code));
            SharedMsgUI.Instance.Closed();
            SharedMsgUI.Instance.ShowMsg(code, DataTableManager.GetString(YesNoOption.Yes), null);
        } else {
            SharedMsgUI.Instance.ShowMsg(DataTableManager.GetString((ushort)5309), 2.0f);

            SharedMsgUI.Instance.Closed();

            // Read before the update below, so the final comparison measures only the change
            // caused by this response.
            uint originalDiamond = UnitySingleton<GameManager>.Instance.Diamond;
            GameManager gm = UnitySingleton<GameManager>.Instance;
            gm.UpdatePlayerData(new Dictionary<string, object> { { "Jewel", jsonData["jewel"] } });

            var productId = Convert.ToUInt16(jsonData["id"]);
            var shop = DataTableManager.GetData(EnumDataTables.Store, productId) as StoreData;
            // A GiftitemID of zero means the product has no bundled gift, so no notice is shown.
            if (shop != null && shop.GiftitemID != 0) {
                TreasureData giftItemData = DataTableManager.GetData(EnumDataTables.Treasure, shop.GiftitemID)
                    as TreasureData;
                if (giftItemData != null) {
                    string info = string.Format(DataTableManager.GetString(IapGiftStringId),
                        DataTableManager.GetString(giftItemData.TreasureNAME), shop.GiftitemNumber);
                    SharedMsgUI.Instance.ShowMsg(info, DataTableManager.GetString((ushort)5068), null);
                }
            }
            var orderID = Convert.ToString(jsonData["orderID"]);
            if (!string.IsNullOrEmpty(orderID) && shop != null) {
                DCVirtualCurrency.paymentSuccess(orderID, shop.ID.ToString(), shop.CNYPrice, "CNY", "支付宝");
            }

            // Only an increase is reported; for example, 100 diamonds before and 160 after reports
            // a gain of 60 with a balance of 160.
            if (originalDiamond < UnitySingleton<GameManager>.Instance.Diamond) {
                double changedValue = UnitySingleton<GameManager>.Instance.Diamond - originalDiamond;
                DCCoin.gain("Payment", "JewelToken", changedValue, UnitySingleton<GameManager>.Instance.Diamond);
                Debug.Log("GainDiamond_Payment");
            }
        }
    }
    #endregion
}
