/*
 * Fills one store row from a StoreData record: the sale badge, slogan, goods count, gift-point
 * text and price. The price source depends on the item ID.
 */
using System.Text;
using UnityEngine;
using Cynelor.Store;

public class ShopItemModel : MonoBehaviour 
{
    private const ushort GiftPointFeedbackStringId = 5302;
    /// <summary>
    /// 打折图标游戏物体
    /// </summary>
    public GameObject SaleOffHintGameObject;
    public UILabel SaleOffLabel;
    public StoreData StoreData { get; private set; }
    public UILabel SloganLabel;
    public UILabel GoodsLabel; //获得物品名
    public UILabel GiftPointLabel; //获得活跃度
    public UILabel PriceLabel; //物品价格
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        
	}

    public void SetStoreData(StoreData data)
    {
        if (data == null) return;
        this.StoreData = data;
        // StoreNAME serves as both the sale flag and the sale text id, so a nonzero value shows
        // the badge.
        SaleOffHintGameObject.SetActive(data.StoreNAME != 0);
        SaleOffLabel.text = DataTableManager.GetString(data.StoreNAME);
        // A zero slogan gives empty text; otherwise the number is wrapped in [s]...[/s] markup.
        SloganLabel.text = data.GoodsSlogan == 0 ? string.Empty : string.Format("[s]{0}[/s]", data.GoodsSlogan);
        GoodsLabel.text = data.Goods.ToString();
        var value = data.GiftPoints;
        // The string-table text for 5302 is used as a format string with the points as {0}; zero
        // points leave the label empty.
        GiftPointLabel.text = value == 0 ? string.Empty : string.Format(DataTableManager.GetString(GiftPointFeedbackStringId), value);
        // IDs below 6 take a real-money price: the store-channel price if StoreInfo has one, else
        // CNYPrice. For example, ID 3 without a channel entry shows CNYPrice, while ID 6 shows
        // DiamondPrice.
        if (data.ID < 6)
        {
            if (StoreInfo.MarketItemsDict.ContainsKey(data.ID))
            {
                // 渠道存在，使用渠道价
                PriceLabel.text = StoreInfo.MarketItemsDict[data.ID].MarketPriceAndCurrency;
            }
            else
            {
                // 使用default-mall.csv价
                PriceLabel.text = data.CNYPrice.ToString();
            }
        }
        else
        {
            PriceLabel.text = data.DiamondPrice.ToString();
        }
    }

    
}
