/*
 * Starts a payment through LJSDK after the server opens a purchase: the store row named by storeid
 * supplies the price and goods count, which are sent with the callback url and a reference built
 * from the player GUID and store id.
 */
using System;
using UnityEngine;

public class LJIapStartPurchaseResponse : IProcessJsonResult {
    #region IProcessJsonResult implementation

    private static Action<bool, string> lj;

    public void ProcessResult(JsonHelper jsonData) {
        object errorText = jsonData["error"];
        if (errorText != null) {
            if (!string.IsNullOrEmpty(errorText as string)) {
                UnitySingleton<DebugManager>.Instance.LogError(errorText as string);
            }
        } else {
            ushort id = 0;
            ushort.TryParse(jsonData["storeid"].ToString(), out id);
            string cburl = jsonData["cburl"].ToString();
            if (id == 0)
                return;

            StoreData data = DataTableManager.GetData(EnumDataTables.Store, id) as StoreData;
            if (data.ID == id) {
                // The price is cut to a whole number before it is scaled by 100, so a price of 6
                // is sent as 600.
                int price = (int)data.CNYPrice * 100;

                // Set before pay is called so the SDK's reply is caught; the handler clears
                // itself, so it runs once per payment.
                LJSDK.OnPayed = new Action<bool, string>((isSucess, msg) => {
                    Debug.LogWarning(msg);
                    LJSDK.OnPayed = null;
                    SharedMsgUI.Instance.Closed();
                });

                Debug.LogWarning("Price: " + price + ", Amount: " + data.Goods);
                LJSDK.Instance.pay(price, "Jewel", (int)data.Goods,
                    UnitySingleton<GameManager>.Instance.PlayerGUID + ":" + id, cburl);
            }
        }
    }
    #endregion
}
