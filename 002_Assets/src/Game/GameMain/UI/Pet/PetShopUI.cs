/*
 * Fills three skateboard store slots each time the shop is enabled, reading each slot's store
 * entry from the data table and its name and description from fixed string IDs. The three static
 * lists are parallel by slot index, and every UI array needs at least three elements.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetShopUI : MonoBehaviour
{
    /// <summary>
    /// Slot i uses SkateboardStoreDataId[i], NameStringIds[i] and DescStringIds[i]; keep the three
    /// lists the same length and order.
    /// </summary>
    private static readonly List<ushort> SkateboardStoreDataId = new List<ushort> { 0x11, 0x12, 0x13 };
    private static readonly List<ushort> NameStringIds = new List<ushort> { 5082, 5083, 5084 };
    private static readonly List<ushort> DescStringIds = new List<ushort> { 5076, 5077, 5078 };
    public UISprite[] CostSprites;
    public UILabel[] CostLabels;
    public UILabel[] DescLabels;
    private const ushort GetGiftPointStringId = 5079;
    public UILabel[] GiftPointLabels;
    public UILabel[] NameLabels;

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnEnable()
    {
        for (int i = 0; i < SkateboardStoreDataId.Count; i++)
        {
            StoreData data = DataTableManager.GetData(EnumDataTables.Store, SkateboardStoreDataId[i]) as StoreData;
            // A slot with no store entry is blanked and its currency icon hidden.
            if (data == null)
            {
                this.NameLabels[i].text = string.Empty;
                this.DescLabels[i].text = string.Empty;
                this.CostLabels[i].text = string.Empty;
                this.GiftPointLabels[i].text = string.Empty;
                this.CostSprites[i].enabled = false;
                continue;
            }
            this.NameLabels[i].text = DataTableManager.GetString(NameStringIds[i]);
            this.DescLabels[i].text = DataTableManager.GetString(DescStringIds[i]);
            this.CostLabels[i].text = data.DiamondPrice01.ToString();
            this.GiftPointLabels[i].text = string.Format(DataTableManager.GetString(5079), data.GiftPoints01);
            // moneyType 1 shows the jewel icon; any other value shows the coin icon.
            this.CostSprites[i].spriteName = (data.moneyType == 1) ? "icon_jewel" : "icon_coin";
        }
    }
}
