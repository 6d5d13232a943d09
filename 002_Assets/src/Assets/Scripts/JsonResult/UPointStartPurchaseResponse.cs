/*
 * Hands a purchase opened by the server to UPointSDK: when the transaction id is non-empty, it is
 * sent with the amount, store id and callback url, all as strings, plus the store's UPoint token.
 */
using Cynelor.Store;

public class UPointStartPurchaseResponse : IProcessJsonResult {
    #region IProcessJsonResult implementation
    public void ProcessResult(JsonHelper jsonData) {
        object errorText = jsonData["error"];
        if (errorText != null) {
            if (!string.IsNullOrEmpty(errorText as string)) {
                UnitySingleton<DebugManager>.Instance.LogError(errorText as string);
            }
        } else {
            // The transactionid field must be present, since ToString is called on it directly.
            string tranid = jsonData["transactionid"].ToString();
            if (!string.IsNullOrEmpty(tranid)) {
                string amount = jsonData["amount"].ToString();
                string storeid = jsonData["storeid"].ToString();
                string callbackurl = jsonData["callbackurl"].ToString();

                UPointSDK.BuyItem(StoreSettings.UPointSecretToken,
                    tranid,
                    amount,
                    storeid,
                    callbackurl);
            }
        }
    }
    #endregion
}
