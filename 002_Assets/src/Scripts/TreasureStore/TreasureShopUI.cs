/*
 * Fills the treasure shop's title, description and three entries from the data tables each time
 * the panel is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureShopUI : MonoBehaviour
{
    private const ushort ShopNameStringId = 5364;
    private const ushort DescriptionLabelStringId = 5365;

    public UILabel ShopName;
    public UILabel[] NameLabels;
    public UILabel[] CostLabels;
    public UISprite[] CostSprites;
    public UILabel DescriptionLabel;

    /// <summary>
    /// Paired by index with NameStringIds and with the label and sprite arrays, which therefore
    /// need at least three elements each.
    /// </summary>
    private static readonly List<ushort> TreasureStoreDataId = new List<ushort> { 20, 21, 22};
    private static readonly List<ushort> NameStringIds = new List<ushort> { 5366, 5367, 5369 };

    void Start()
    {
    }

    void Update()
    {
    }

    void OnEnable()
    {
        ShopName.text = DataTableManager.GetString(ShopNameStringId);
        DescriptionLabel.text = DataTableManager.GetString(DescriptionLabelStringId);
        for (int i = 0; i < TreasureStoreDataId.Count; i++)
        {
            var storeData = DataTableManager.GetData(EnumDataTables.Store, TreasureStoreDataId[i]) as StoreData;
            // Missing store data blanks the entry and hides its cost icon.
            if (storeData == null)
            {
                NameLabels[i].text = string.Empty;
                CostLabels[i].text = string.Empty;
                CostSprites[i].enabled = false;
                continue;
            }

            NameLabels[i].text = DataTableManager.GetString(NameStringIds[i]);
            CostLabels[i].text = storeData.DiamondPrice01.ToString();
            // Money type 1 shows the jewel icon; any other value shows the coin icon.
            CostSprites[i].spriteName = storeData.moneyType == 1 ? "icon_jewel" : "icon_coin";
        }
    }
}
