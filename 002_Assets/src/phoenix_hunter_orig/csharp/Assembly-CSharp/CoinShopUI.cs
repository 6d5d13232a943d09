/*
 * Binds coin-shop rows to scene objects. Each tag in TagConst.CoinShopItems finds one object, and
 * its parent ShopItemModel gets the row at the same position among StoreType 2 rows ordered by ID.
 * This runs each time the shop is enabled.
 */
using System;
using System.Linq;
using UnityEngine;

public class CoinShopUI : MonoBehaviour
{
    private void FindAllShopItemModels()
    {
        var tmpPackages = DataTableManager.GetAllDataOfOneType(EnumDataTables.Store);
        var packageList = (from data in tmpPackages
                           select data as StoreData into packages
                           where packages.StoreType == 2
                           orderby packages.ID
                           select packages).ToList();

        var index = 0;
        foreach (var tag in TagConst.CoinShopItems)
        {
            var gobj = GameObject.FindGameObjectWithTag(tag);
            if (gobj != null)
            {
                var _shopItemModel = gobj.GetComponentInParent<ShopItemModel>();
                if (_shopItemModel != null)
                {
                    if (index < packageList.Count)
                    {
                        _shopItemModel.SetStoreData(packageList[index]);
                    }
                }
            }
            // Advances even when a tag finds no object, so each tag stays paired with its own row
            // position; tags beyond the row count get nothing.
            index++;
        }
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnEnable()
    {
        FindAllShopItemModels();
    }
}
