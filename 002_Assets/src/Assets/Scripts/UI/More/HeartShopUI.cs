/*
 * On every enable, assigns store entries of type 3, sorted by ID, to the shop item models found
 * through the heart-shop tags, in tag order. The counter advances even when a tag has no object or
 * no model. So the Nth entry always goes to the Nth tag, and missing tags leave their entries
 * unused. Tags beyond the entry count keep whatever data they had.
 */
using UnityEngine;
using System.Linq;
public class HeartShopUI : MonoBehaviour {

    private void FindAllShopItemModels()
    {
        var dataList = DataTableManager.GetAllDataOfOneType(EnumDataTables.Store);
        var storeDataList = dataList.Select(data => data as StoreData).Where(storeData => storeData.StoreType == 3).OrderBy(storeData => storeData.ID).ToList();     

        int index = 0;
        foreach (var tag in TagConst.HeartShopItems)
        {
            GameObject obj = GameObject.FindGameObjectWithTag(tag);
            if (obj != null)
            {
                ShopItemModel Comp = obj.GetComponentInParent<ShopItemModel>();
                if (Comp != null)
                {
                    if (index < storeDataList.Count)
                    {
                        Comp.SetStoreData(storeDataList[index]);                       
                    }
                }
            }
            index++;
        }
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {      
        FindAllShopItemModels();

    }
}
