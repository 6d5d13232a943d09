/*
 * A scrolling list of store entries of type 5 with SkillCategory 1 to 3. The player may pick at
 * most one entry per category. Start builds the containers once and restores the picks saved in
 * GameManager. OnEnable rebuilds the flags from those saved picks each time the panel reopens.
 * Clicks on a row go through OrderStoreItem to SetStoreDataSelected, which checks the player can
 * afford the new total. It then saves the pick, locks the other entries of that category, redraws
 * the affected rows and pushes the pending coin and jewel totals to MainUI. UIWrapContent recycles
 * the fixed set of row components as the view scrolls.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Ixdedor;

public class ItemStoreUI_SubUI : MonoBehaviour {

	[SerializeField]
	private MainUI mainUI;
	[SerializeField]
	private UIScrollView scrollView;
	[SerializeField]
	private UIWrapContent wrapContent;
	[SerializeField]
	private ItemStoreDataComponent[] itemComponents = new ItemStoreDataComponent[0];
	
	List<ItemStoreDataComponent.StoreDataContainer> storeDataContainerList;
	
	#region MonoBehaviours
	
	void Awake()
	{
	}
	// Use this for initialization
	void Start () {
		
		if(!mainUI)
		{
			mainUI = transform.GetComponentInParent<MainUI>();
		}
		
		// Must be set before rows are assigned, so recycled rows get their data from this list
		// when the wrap content repositions them.
		wrapContent.onInitializeItem = ItemIndexChange;
		
		foreach (var item in itemComponents)
		{
			item.OnBuyClick = OrderStoreItem;
		}
		
		storeDataContainerList = new List<ItemStoreDataComponent.StoreDataContainer>();
		foreach (var data in DataTableManager.GetAllDataOfOneType(EnumDataTables.Store))
		{
			var dt = data as StoreData;
			if(dt.StoreType == 5 && 1 <= dt.SkillCategory && dt.SkillCategory <= 3)
			{
				storeDataContainerList.Add(new ItemStoreDataComponent.StoreDataContainer(dt));
			}
		}
		
		// The background flips whenever an entry's category differs from the previous entry's, in
		// table order. For example, categories 1,1,2,3,3 give true,true,false,true,true.
		var skillCategory = 0;
		var groupBG = false;
		foreach (var storeDataCt in storeDataContainerList)
		{
			if(skillCategory != storeDataCt.Data.SkillCategory)
			{
				skillCategory = storeDataCt.Data.SkillCategory;
				groupBG = !groupBG;
			}
			storeDataCt.GroupBackground = groupBG;
		}
		
		
		if(storeDataContainerList.Count == 0)
		{
			wrapContent.gameObject.SetActive(false);
		}
		else
		{
			// Wrap indices run from 0 down to -(Count-1). With 8 entries the range is -7..0, and
			// ItemIndexChange turns realIndex -5 into list index 5 with Math.Abs.
			wrapContent.maxIndex = 0;
			wrapContent.minIndex = -(storeDataContainerList.Count - 1);
			for(int i = 0; i < itemComponents.Length; ++i)
			{
				if(i < storeDataContainerList.Count)
				{
					itemComponents[i].SetData(storeDataContainerList[i]);
				}
				else
				{
					itemComponents[i].SetData(null);
				}
			}
		}
				
		// Restores one saved pick per category. Each restore still passes the affordability check
		// in SetStoreDataSelected, so a pick the player can no longer afford is not marked.
		for (int i = 1; i <= 3; i++) 
		{
			var selectedDataCt = storeDataContainerList.Find(storeDataCt => storeDataCt.Data.ID == GameManager.Instance.GetOrderStoreItemID(i));
			if(selectedDataCt != null)
			{
				SetStoreDataSelected(selectedDataCt, true);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable()
	{
		// The list is null on the first enable, because OnEnable runs before Start. All of this is
		// skipped then, and Start does the initial setup.
		if(storeDataContainerList != null)
		{
			foreach (var storeDataCt in storeDataContainerList)
			{
				// Clears every flag before reapplying the saved picks, so entries dropped from
				// GameManager elsewhere no longer show as chosen.
				storeDataCt.Selected = false;
				storeDataCt.DisableSelect = false;
			}
		
			for (int i = 1; i <= 3; i++) 
			{
				var selectedDataCt = storeDataContainerList.Find(storeDataCt => storeDataCt.Data.ID == GameManager.Instance.GetOrderStoreItemID(i));
				if(selectedDataCt != null)
				{
					SetStoreDataSelected(selectedDataCt, true);
				}
			}
		}
		
		if(storeDataContainerList != null)
		{
			for(int i = 0; i < itemComponents.Length; ++i)
			{
				if(i < storeDataContainerList.Count)
				{
					itemComponents[i].SetData(storeDataContainerList[i]);
				}
				else
				{
					itemComponents[i].SetData(null);
				}
			}
		}
		
		scrollView.ResetPosition();
	}
	
	#endregion
	
	#region Store Order Method
	
	private void OrderStoreItem(ItemStoreDataComponent.StoreDataContainer dataContainer, bool isOrder)
	{
		if (isOrder)
		{
			// A purchase is ignored while the category already holds any pick (a non-zero ID).
			if(GameManager.Instance.GetOrderStoreItemID(dataContainer.Data.SkillCategory) != 0)
			{
				return;
			}
			else
			{
				SetStoreDataSelected(dataContainer, true);
			}
		}
		else
		{
			// A cancel is ignored unless the category's saved pick is this very entry.
			if(GameManager.Instance.GetOrderStoreItemID(dataContainer.Data.SkillCategory) != dataContainer.Data.ID)
			{
				return;
			}
			else
			{
				SetStoreDataSelected(dataContainer, false);
			}
		}
	}
	
	/// <summary>
	/// Selecting first checks affordability. The new entry's price is added to the prices of all
	/// picks already chosen in the same currency, and that sum is compared with the matching
	/// balance. For example, with jewel picks costing 30 and 20 already chosen, a new 40-jewel pick
	/// needs at least 90 Diamond. On failure, a not-enough message is shown and nothing changes.
	/// Deselecting skips the check.
	/// </summary>
	private void SetStoreDataSelected(ItemStoreDataComponent.StoreDataContainer dataContainer, bool selected)
	{
		uint coinPrice = 0;
		uint jewelPrice = 0;
		
		if(selected)
		{
			if(dataContainer.Data.moneyType == 1)
			{
				jewelPrice = 0;
				foreach (var selectedDataCt in storeDataContainerList)
				{
					if(selectedDataCt.Selected && selectedDataCt.Data.moneyType == 1)
					{
						jewelPrice += selectedDataCt.Data.DiamondPrice01;
					}
				}
				jewelPrice += dataContainer.Data.DiamondPrice01;
				
				if(GameManager.Instance.Diamond < jewelPrice)
				{
                    SharedMsgUI.Instance.ShowNotEnoughJewel();
					return;
				}
			}
			else
			{
				coinPrice = 0;
				foreach (var selectedDataCt in storeDataContainerList)
				{
					if(selectedDataCt.Selected && selectedDataCt.Data.moneyType != 1)
					{
						coinPrice += selectedDataCt.Data.DiamondPrice01;
					}
				}	
				coinPrice += dataContainer.Data.DiamondPrice01;
				
				if(GameManager.Instance.Money < coinPrice)
				{
                    SharedMsgUI.Instance.ShowNotEnoughCoin();

					return;
				}
			}
		}
		
		// The pick is stored per category, and ID 0 means the category is empty.
		GameManager.Instance.SetOrderStoreItemID(dataContainer.Data.SkillCategory, selected ? dataContainer.Data.ID : (ushort)0);
		dataContainer.Selected = selected;
		
		foreach (var selectedDataCt in storeDataContainerList)
		{
			// Every other entry of the same category is blocked while this one is chosen and
			// unblocked again when it is released.
			if(selectedDataCt.Data.SkillCategory == dataContainer.Data.SkillCategory && selectedDataCt != dataContainer)
			{
				selectedDataCt.DisableSelect = selected;
			}
		}
		
		foreach (var itemComponent in itemComponents)
		{
			// Only rows that currently show an entry of the changed category are redrawn.
			if(itemComponent.DataContainer.Data.SkillCategory == dataContainer.Data.SkillCategory)
			{
				itemComponent.SetData(itemComponent.DataContainer);
			}
		}
		
		// The totals are recomputed from scratch over all chosen entries, split by currency, and
		// shown by MainUI as pending costs.
		coinPrice = 0;
		jewelPrice = 0;
		foreach (var selectedDataCt in storeDataContainerList)
		{
			if(selectedDataCt.Selected)
			{
				if(selectedDataCt.Data.moneyType == 1)
				{
					jewelPrice += selectedDataCt.Data.DiamondPrice01;
				}
				else
				{
					coinPrice += selectedDataCt.Data.DiamondPrice01;
				}
			}
			
		}
		if(mainUI)
		{
			mainUI.SetTempCoinCost(coinPrice);
			mainUI.SetTempJewelCost(jewelPrice);
		}
	}
	
	#endregion
	
	#region UIWrap Method
	
	private void ItemIndexChange(GameObject go, int wrapIndex, int realIndex)
	{
		try
		{
			// Any index outside the list or the row array is silently ignored by the empty catch.
			itemComponents[wrapIndex].SetData(storeDataContainerList[Math.Abs(realIndex)]);
		}
		catch
		{}
	}

    #endregion
}
