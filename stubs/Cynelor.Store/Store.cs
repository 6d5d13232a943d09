// Stand-in for the Cynelor.Store billing plugin (StoreEvents, StoreInfo, MarketItem, StoreSettings): billing not rebuilt; no store runs,
// so nothing is bought and no event fires unless a test invokes the StoreEvents delegates itself.
using System;
using System.Collections.Generic;

namespace Cynelor.Store
{
    public static class StoreEvents
    {
        public static Action OnBillingSupported;
        public static Action OnBillingNotSupported;
        public static Action OnCynelorStoreInitialized;
        public static Action OnMarketItemsRefreshStarted;
        public static Action<string> OnMarketItemsRefreshFinished;
        public static Action<string, string, string> OnMarketPurchase;
        public static Action<string> OnMarketPurchaseCancelled;
        public static Action<string> OnUnexpectedErrorInStore;
    }

    public class MarketItem
    {
        public string ProductID;
        public string MarketPriceAndCurrency;
    }

    public static class StoreInfo
    {
        public static List<MarketItem> MarketItems = new List<MarketItem>();

        // The channel prices by shop id: the items of MarketItems whose ProductID is a shop id.
        public static Dictionary<ushort, MarketItem> MarketItemsDict
        {
            get
            {
                var dict = new Dictionary<ushort, MarketItem>();
                ushort id;
                foreach (MarketItem item in MarketItems)
                    if (ushort.TryParse(item.ProductID, out id))
                        dict[id] = item;
                return dict;
            }
        }
    }

    public static class StoreSettings
    {
        public static string UPointSecretToken = "";
    }
}
