/*
 * One row of the item store list. It shows a store entry's name, icon, price and currency, plus a
 * Buy or Bought button. SetData copies a StoreDataContainer onto the widgets, or blanks them all
 * when given null. The two buttons report back through OnBuyClick with the current container: true
 * from Buy, false from Bought. The owning list assigns OnBuyClick and decides what a click means.
 * The nested container carries per-row UI flags next to the table record, so the list can change
 * the flags and call SetData again to redraw.
 */
using System;
using UnityEngine;

public class ItemStoreDataComponent : MonoBehaviour 
{
	private const string CostResourceIcon_Coin = "icon_coin";
	private const string CostResourceIcon_Jewel = "icon_jewel";
	/// <summary>
	/// Price text tint for coin entries. Jewel entries use the cyan tint below.
	/// </summary>
	private static Color CostResourceTextColor_Coin = new Color32(253, 255, 98, 255);
	private static Color CostResourceTextColor_Jewel = new Color32(131, 255, 248, 255);
	
	public StoreDataContainer DataContainer { get; protected set; }
	
	[SerializeField]
	private UISprite BackGround;
	[SerializeField]
	private UILabel ItemTopic;
	[SerializeField]
	private UISprite ItemIcon;
	[SerializeField]
	private UISprite CostResourceIcon;
	[SerializeField]
	private UILabel CostResourceAmount;
	[SerializeField]
	private UIButton BuyButton;
	[SerializeField]
	private UIButton BoughtButton;
	
	
	/// <summary>
	/// Invoked with the row's container and true for a purchase request or false for a cancel. It
	/// is not invoked while unassigned.
	/// </summary>
	public Action<StoreDataContainer, bool> OnBuyClick;
	
	// Use this for initialization
	void Start ()
	{
		if(BuyButton)
		{
			// EventDelegate.Set replaces any existing click delegates instead of adding to them,
			// so only this handler stays on each button.
			EventDelegate.Set(BuyButton.onClick, BuyButtonClick);
		}
		
		if(BoughtButton)
		{
			EventDelegate.Set(BoughtButton.onClick, BoughtButtonClick);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetData(StoreDataContainer dataContainer)
	{
		DataContainer = dataContainer;
		if(DataContainer != null)
		{
			if(BackGround)
			{
				// Alternating group shading decided by the owning list, not by this row.
				BackGround.enabled = DataContainer.GroupBackground;
			}
			
			if(ItemTopic)
			{
                ItemTopic.text = DataTableManager.GetString(DataContainer.Data.StoreNAME);
			}
			
			if(ItemIcon)
			{
				ItemIcon.spriteName = DataContainer.Data.StoreSkillIcon;
			}
			
			if(CostResourceIcon)
			{
				// moneyType 1 selects the jewel icon, and every other value falls back to the coin
				// icon.
				CostResourceIcon.spriteName = DataContainer.Data.moneyType == 1 ? CostResourceIcon_Jewel : CostResourceIcon_Coin;
			}
			
			if(CostResourceAmount)
			{
				// DiamondPrice01 is shown as the price for both currencies. Only the icon and the
				// color tell them apart.
				CostResourceAmount.text = DataContainer.Data.DiamondPrice01.ToString();
				CostResourceAmount.color = DataContainer.Data.moneyType == 1 ? CostResourceTextColor_Jewel : CostResourceTextColor_Coin;
			}
			
			if(BuyButton)
			{
				// Exactly one of Buy and Bought is visible, depending on Selected. Buy can also be
				// visible but greyed out when another entry in its group is already chosen.
				BuyButton.gameObject.SetActive(!DataContainer.Selected);
				BuyButton.isEnabled = !DataContainer.DisableSelect;
			}
			
			if(BoughtButton)
			{
				BoughtButton.gameObject.SetActive(DataContainer.Selected);
			}
		}
		else
		{
			// An empty slot hides the background and both buttons and blanks all text and sprite
			// names, so a recycled row shows no stale entry.
			if(BackGround)
			{
				BackGround.enabled = false;
			}
			
			if(ItemTopic)
			{
				ItemTopic.text = string.Empty;
			}
			
			if(ItemIcon)
			{
				ItemIcon.spriteName = string.Empty;
			}
			
			if(CostResourceIcon)
			{
				CostResourceIcon.spriteName = string.Empty;
			}
			
			if(CostResourceAmount)
			{
				CostResourceAmount.text = string.Empty;
			}
			
			if(BuyButton)
			{
				BuyButton.gameObject.SetActive(false);
			}
			
			if(BoughtButton)
			{
				BoughtButton.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Passes false so the owner treats this as undoing an earlier selection.
	/// </summary>
	private void BoughtButtonClick()
	{
		if(OnBuyClick != null)
		{
			OnBuyClick(DataContainer, false);
		}
	}
	
	private void BuyButtonClick()
	{
		if(OnBuyClick != null)
		{
			OnBuyClick(DataContainer, true);
		}
	}
	
	// Reset is called when the user hits the Reset button in the Inspector's
    // context menu or when adding the component the first time.
    void Reset()
    {
		// Fills the serialized references by looking up fixed child paths under this object.
		// Renaming or moving those children in the prefab leaves the fields empty.
		BackGround = HelpTools.FindComponent<UISprite>(transform, "item_background");
		ItemTopic = HelpTools.FindComponent<UILabel>(transform, "item_desc");
		ItemIcon = HelpTools.FindComponent<UISprite>(transform, "item_bg/item_icon");
		CostResourceIcon = HelpTools.FindComponent<UISprite>(transform, "item_price_bg/icon_coin");
		CostResourceAmount = HelpTools.FindComponent<UILabel>(transform, "item_price_bg/Label");
		BuyButton = HelpTools.FindComponent<UIButton>(transform, "btn_buy");
		BoughtButton = HelpTools.FindComponent<UIButton>(transform, "btn_bought");
    }
	
	/// <summary>
	/// Pairs a read-only store record with mutable UI state: group shading, chosen, and blocked
	/// because a sibling in the same group is chosen.
	/// </summary>
	public class StoreDataContainer
	{
		public bool GroupBackground;
		public bool Selected;
		public bool DisableSelect;
		
		public StoreDataContainer(StoreData baseData)
		{
			Data = baseData;
		}
		
		public StoreData Data { get; protected set; }
	}
}
