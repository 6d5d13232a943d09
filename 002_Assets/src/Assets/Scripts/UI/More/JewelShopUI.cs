/*
 * Connects the jewel shop's shop item models to the in-app store events. Awake subscribes static
 * handlers for purchase, error, cancel, initialization and item-refresh events, and collects the
 * models found by the jewel-shop tags. When the store reports the item refresh as finished,
 * Refresh assigns type 1 store entries, in table order, to the collected models. OnDisable resets
 * the refresh delegates and keeps only this component's refresh-finished handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;
using Cynelor.Store;

public class JewelShopUI : MonoBehaviour {

    private List<ShopItemModel> _shopItemModels = new List<ShopItemModel>(); 

    private static void onMarketPurchase(string productId, string receiptData, string purchaseToken)
    {
        // Hands the receipt and purchase token to the server request singleton. The product ID is
        // not forwarded.
        UnitySingleton<ServerRequest>.Instance.BuyIap(receiptData, purchaseToken);
    }

    private static void onUnexpectedErrorInStore(string message)
    {
        var msgText = DataTableManager.GetString(5068);
        // The store's error message goes into the dialog's first argument and table string 5068
        // into the second.
        SharedMsgUI.Instance.ShowMsg(message, msgText, null);

    }

    private static void onMarketPurchaseCancelled(string productId)
    {
        SharedMsgUI.Instance.Closed();
    }

    private static void onCynelorStoreInitialized()
    {
    }

    public void OnMarketItemsRefreshFinished(string s)
    {
        Refresh();
    }
    
    void Refresh()
    {
        var dataList = DataTableManager.GetAllDataOfOneType(EnumDataTables.Store);
        var storeDataList = dataList.Select(data => data as StoreData).Where(storeData => storeData.StoreType == 1).ToList();

        int index = 0;
        foreach (var item in _shopItemModels)
        {
            if (index < storeDataList.Count)
            {
                // Models are only the tags that resolved, so a missing tag shifts later entries
                // one model earlier. Surplus entries or models are left untouched.
                item.SetStoreData(storeDataList[index]);
            }
            index++;
        }
    }

    void FindAllShopItemModels()
    {
        // Cleared first so repeated calls do not add the same models twice.
        _shopItemModels.Clear();
        foreach (var tag in TagConst.JewelShopItems)
        {
            GameObject obj = GameObject.FindGameObjectWithTag(tag);
            if (obj != null)
            {
                ShopItemModel Comp = obj.GetComponentInParent<ShopItemModel>();
                if (Comp != null)
                {
                    _shopItemModels.Add(Comp);
                }
            }
        }
    
    }

    void Awake()
    {
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnUnexpectedErrorInStore += onUnexpectedErrorInStore;
        StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
        StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
        StoreEvents.OnCynelorStoreInitialized += onCynelorStoreInitialized;

        FindAllShopItemModels();
    }

	// Use this for initialization
	void Start ()
    {
	}
	// Update is called once per frame
	void Update () {
	}

    void OnDisable()
    {
        /// <summary>
        /// 為了重新再把"輕快向前 繼續冒險"的文字改回"購買"而new刷新方法
        /// </summary>
        SharedMsgUI.Instance.ShowLoading(false);
        // Plain assignment replaces every existing subscriber on both refresh events, including
        // any registered outside this class, before this handler is added back.
        StoreEvents.OnMarketItemsRefreshStarted = () => { };
        StoreEvents.OnMarketItemsRefreshFinished = (a) => { };
        StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
    }
}
