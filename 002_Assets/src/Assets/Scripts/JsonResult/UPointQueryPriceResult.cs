/*
 * Builds market items from a price query: each entry of the productprice JSON array becomes a
 * MarketItem with its store id and a dollar price label, and is added to StoreInfo.MarketItems.
 */
using MiniJSON;
using System.Collections.Generic;
using Cynelor.Store;
using UnityEngine;

public class UPointQueryPriceResult : IProcessJsonResult {
    #region IProcessJsonResult implementation

    public void ProcessResult(JsonHelper jsonData) {
        object errorText = jsonData["error"];
        if (errorText != null) {
            if (!string.IsNullOrEmpty(errorText as string)) {
                UnitySingleton<DebugManager>.Instance.LogError(errorText as string);
            }
        } else {
            object jsonString = jsonData["productprice"];
            if (jsonString != null) {
                var productprices = Json.Deserialize(jsonString as string) as List<object>;
                if (productprices != null) {
                    for (int i = 0; i < productprices.Count; i++) {
                        var productprice = productprices[i] as Dictionary<string, object>;

                        int priceind = System.Convert.ToInt32(productprice["price_ind"]);
                        MarketItem mitem = new MarketItem();
                        mitem.ProductID = productprice["store_id"].ToString();
                        // The label is "$" followed by price_ind as an integer, so a price_ind of
                        // 30 gives "$30".
                        mitem.MarketPriceAndCurrency = "$" + priceind;
                        StoreInfo.MarketItems.Add(mitem);

                        // This refresh and the opening of the jewel shop run inside the loop, once
                        // per entry, so three entries refresh and open the shop three times.
                        JewelShopUI jws =
                            UnitySingleton<UIManager>.Instance.DiamondShopUI.GetComponent<JewelShopUI>();
                        jws.OnMarketItemsRefreshFinished(string.Empty);

                        var tcmd = new OpenCloseUICmd(true, UIType.JewelShop);
                        tcmd.Do();
                    }
                }
            }
        }
    }
    #endregion
}
