/*
 * A paged list of Facebook friends who can be invited, plus a six-tier invite reward track. Friend
 * data is shown through a pool of displayers cloned from the first one, up to displayLimit. Each
 * page starts displayLimit - columnsPerPage entries after the previous one, so consecutive pages
 * overlap by one row. Pulling the spring panel past its edge calls springBegin, which starts the
 * previous-page or next-page coroutine, and isLoadingPage keeps two page loads from running at
 * once. Start fills the gift panels from the FriendGift table and watches GameManager's
 * invited-friend list and reward count to keep the counter, progress bar and check marks current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ixdedor.LowLevel;
public class InviteFriendUI : MonoBehaviour {

	[SerializeField]
	FriendInviteDisplayer[] FriendDisplayer = new FriendInviteDisplayer[0];
	
	private UIGrid grid;
	private UIPanel panel;
	
	private SpringPanelExtend springPanel;
	private UIScrollView scrollView;
	
	/// <summary>
	/// Zero-based page index. Page p begins at friend index 45 * p with the default limits.
	/// </summary>
	private int currentPage;
	/// <summary>
	/// Page index captured before a page change, so each coroutine can tell whether the page
	/// actually moved.
	/// </summary>
	private int lastPage ;
	private bool isLoadingPage;
	
	//一個grid最多能顯示的朋友數目(出現 grid reposition 行為異常時，先減低個數(ex.40)測試)
	private int displayLimit = 50;
	private int columnsPerPage = 5;
	
	[SerializeField]
	UILabel NumofInvitedFriends;
	[SerializeField]
	InviteGiftPanel[] GiftPanels;
	
	[SerializeField]
	UISlider Slider;
	
	private List<FriendGiftData> mFriendGiftData = new List<FriendGiftData>();


	#region getFriendData

	private void springBegin(Vector3 pos)
	{
		List<FriendInviteData> friendData = UnitySingleton<FBManager>.Instance.GetFriendData();
		// The spring target's y position picks the direction: below 500 goes to the previous page,
		// anything else to the next page.
		lastPage = currentPage;
		//查看上一頁
		if(pos.y < 500)
		{
			if(!isLoadingPage)
				StartCoroutine(previousPage(friendData));
		}
		//下一頁
		else
		{
			if(!isLoadingPage)
				StartCoroutine(nextPage(friendData));
		}
	}
	
	private IEnumerator nextPage(List<FriendInviteData> friendData)
	{
		currentPage ++;
		// Stays on the current page if the new page would start with no more than one row left.
		// With 100 friends, page 2 starts at 90 and 95 < 100, so it is allowed. Page 3 gives 140,
		// so the page count goes back down.
		if(currentPage * (displayLimit - columnsPerPage) + columnsPerPage >= friendData.Count)//超出最大頁面數
		{
			currentPage --;
		}
		
		if(lastPage == currentPage)//頁面還沒換
		{
			yield break;
		}
		
		isLoadingPage = true;
		
		yield return StartCoroutine(RefreshFriendUI(friendData));
		// A new forward page is shown from its start.
		scrollView.ResetPosition();
		
		isLoadingPage = false;
	}
	
	private IEnumerator previousPage(List<FriendInviteData> friendData)
	{
		currentPage --;
		if(currentPage < 0)
		{
			currentPage = 0;
		}
		
		if(lastPage == currentPage)//頁面還沒換
		{
			yield break;
		}
		
		isLoadingPage = true;
		yield return StartCoroutine(RefreshFriendUI(friendData));
		
		scrollView.InvalidateBounds();
		// A backward move places the view at the far end of the vertical drag range, opposite to
		// where ResetPosition leaves it. Setting the amount twice, with and without the update
		// flag, applies it immediately and then refreshes.
		scrollView.SetDragAmount(0,1,false);
		scrollView.SetDragAmount(0,1,true);
		
		isLoadingPage = false;
	}
	#endregion
	// Use this for initialization
	void OnEnable () {
		grid = GetComponentInChildren<UIGrid>();
		if(grid != null)
		{
			//吃grid的component是因為grid最常被使用放在scrollview裡面，並確定會有一對一的關係
			panel = grid.GetComponent<UIPanel>();
			scrollView = grid.GetComponent<UIScrollView>();
		}
		
		// This lookup is outside the null check above, so a missing grid fails here.
		springPanel = grid.GetComponent<SpringPanelExtend>();
		//防止多次重複監聽 所以必須先-=一次
		springPanel.onBegin -= springBegin;
		springPanel.onBegin += springBegin;
		
		UnitySingleton<GameManager>.Instance.RefreshInvitedFriendNames();
		List<FriendInviteData> friendData = UnitySingleton<FBManager>.Instance.GetFriendData();
		if(FriendDisplayer.Length > 0)
		{
			StartCoroutine(RefreshFriendUI(friendData));
		}
		
		// InviteReward counts claimed tiers. Each claimed tier's panel gets its check mark and
		// background turned on.
		for (int i = 0; i < UnitySingleton<GameManager>.Instance.InviteReward; i++)
		{
			GiftPanels[i].CheckSprite.gameObject.SetActive(true);
			GiftPanels[i].BackgroundSprite.gameObject.SetActive(true);
		}
		
	}
	
	void Start () {
		
		var friendGiftdatas = DataTableManager.GetAllDataOfOneType(EnumDataTables.FriendGift);
		for (int i = 0; i < friendGiftdatas.Count; i++)
		{
			var giftData = (FriendGiftData)(friendGiftdatas[i]);
			
			string GiftName = string.Empty;
			// Heart gifts keep an empty name. Gifts of types not listed here also keep it empty.
			switch (giftData.FriendGifttype)
			{
                //Heart
			    case (int)EnumSocialAwardType.Heart:
                    break;
			        //滑板
			    case (int)EnumSocialAwardType.Slateboard:
			        SkateboardData skateboardData = DataTableManager.GetData(EnumDataTables.Skateboard, 
			            giftData.FriendGiftID) as SkateboardData;
			        GiftName = DataTableManager.GetString(skateboardData.SkateboardNAME);
			        break;
			        //寶物
			    case (int)EnumSocialAwardType.Treasure:
			        TreasureData treasureData = DataTableManager.GetData(EnumDataTables.Treasure, 
			            giftData.FriendGiftID) as TreasureData;
			        GiftName = DataTableManager.GetString(treasureData.TreasureNAME);
			        break;
			        //角色
			    case (int)EnumSocialAwardType.Character:
			        CharacterData characterData = DataTableManager.GetData(EnumDataTables.Character, 
			            giftData.FriendGiftID) as CharacterData;
			        GiftName = DataTableManager.GetString(characterData.HumanNAME);
			        break;
                //暴衝
                case (int)EnumSocialAwardType.SkillRace:
                    GiftName = DataTableManager.GetString(5158);
                    break;
                //衝刺
                case (int)EnumSocialAwardType.SkillSprint:
                    GiftName = DataTableManager.GetString(5159);
                    break;
                //緩速
                case (int)EnumSocialAwardType.SkillSlow:
                    GiftName = DataTableManager.GetString(5311);

			        break;
			}

            // Only the first six gift rows get a panel. Every row is still kept in mFriendGiftData
            // for the progress bar.
            if (i < 6)
            {
                GiftPanels[i].GiftIcon.sprite2D = SpriteResourceLoader.GetGiftIcon2DSprite(giftData.IconID);
                GiftPanels[i].InvitedAmount.text = giftData.Flag.ToString();
                GiftPanels[i].GiftAmount.text = "X" + giftData.FriendGiftNumber.ToString();
                GiftPanels[i].GiftName.text = GiftName;
            }
            mFriendGiftData.Add(giftData);
		}

	    if (UnitySingleton<GameManager>.Instance.InvitedFriends != null)
	    {
	        NumofInvitedFriends.text = UnitySingleton<GameManager>.Instance.InvitedFriends.Count.ToString();
	        RefreshProgressBar();
	    }

	    // Watchers keep the counter, progress bar and check marks current when GameManager's
	    // values change after Start.
	    UnitySingleton<GameManager>.Instance.WatchingValue("InvitedFriends", InvitedFriendsChange);
        UnitySingleton<GameManager>.Instance.WatchingValue("InviteReward", InvitedRewardChange);
	}
	/// <summary>
	/// 刷新好友顯示資料
	/// </summary>
	/// <param name="friendData"></param>
	private IEnumerator RefreshFriendUI(List<FriendInviteData> friendData)
	{
		/// <summary>
		/// 調整好友顯示物件數量
		/// </summary>
		if(friendData.Count > FriendDisplayer.Length)
		{
			// The pool grows to at most displayLimit. Every new slot is a clone of element 0
			// parented under the same grid, and nothing is cloned when element 0 is missing.
			System.Array.Resize<FriendInviteDisplayer>(ref FriendDisplayer,Mathf.Min(friendData.Count,displayLimit));
			
			if(FriendDisplayer[0] != null)
			{
				for (int i = 1; i < FriendDisplayer.Length; i++) 
				{
					if(FriendDisplayer[i] == null)
					{
						//複製物件
						FriendDisplayer[i] = Instantiate(FriendDisplayer[0]) as FriendInviteDisplayer;
						//定位
						FriendDisplayer[i].transform.parent = FriendDisplayer[0].transform.parent;
						FriendDisplayer[i].transform.localScale = FriendDisplayer[0].transform.localScale;
						//加入grid
						grid.AddChild(FriendDisplayer[i].transform);
					}
					// This yield also runs for slots that already exist, so growing to 50 takes
					// about 49 frames.
					yield return null;//因為產生物件是很吃效能的動作，所以放在不同的frame裡面去執行
				}
				if(grid)
					grid.repositionNow = true;//多產生一個要記得要請grid重算位置
			}
		}
		/// <summary>
		/// 設定好友顯示資料
		/// </summary>
		/// 
		FriendInviteDisplayer.ButtonKeeptrack.Clear();//在grid清空之前先清掉keep track清單
		
		int displayIndex = 0;
		for(var dataIndex = 0 ; dataIndex < friendData.Count ; ++dataIndex)
		{				
			if(displayIndex >= displayLimit) break;
			// dataIndex counts list positions from the page start. Friends already invited are
			// skipped without using a displayer, so one page can reach past the 50 entries after
			// its start.
			int currentIdx = (displayLimit - columnsPerPage) * currentPage + dataIndex;
			// Filling stops at the end of the friend list or when the displayer pool runs out.
			if(currentIdx >= friendData.Count || displayIndex >= FriendDisplayer.Length) break;
			if(!UnitySingleton<GameManager>.Instance.InvitedFriends.Contains(friendData[currentIdx].FBToken) 
				&& FriendDisplayer[displayIndex] != null)
			{
				FriendDisplayer[displayIndex].UpdateData(friendData[currentIdx]);
				displayIndex++;
			}
		}
	}

    /// <summary>
    /// The bar shows progress toward the next unclaimed tier. With 0 tiers claimed, it is invited /
    /// Flag of tier 0. With 1 to 5 claimed, it is the share of the gap between the last claimed and
    /// the next threshold. For example, thresholds 3 and 5 with 4 invited give (4-3)/(5-3) = 0.5.
    /// All six claimed fills it. Any other reward value leaves it at 0.
    /// </summary>
    void RefreshProgressBar()
    {
        float sliderAmount = 0;
        if (UnitySingleton<GameManager>.Instance.InviteReward == 0)
        {
            sliderAmount = UnitySingleton<GameManager>.Instance.InvitedFriends.Count / (float)mFriendGiftData[0].Flag;
        }
        else if (UnitySingleton<GameManager>.Instance.InviteReward < 6)
        {
            int AmountFromPreviousGrid = UnitySingleton<GameManager>.Instance.InvitedFriends.Count - mFriendGiftData[UnitySingleton<GameManager>.Instance.InviteReward - 1].Flag;
            int AmountToNextGrid = mFriendGiftData[UnitySingleton<GameManager>.Instance.InviteReward].Flag - mFriendGiftData[UnitySingleton<GameManager>.Instance.InviteReward - 1].Flag;
            sliderAmount = (float)AmountFromPreviousGrid / (float)AmountToNextGrid;
        }
        else if (UnitySingleton<GameManager>.Instance.InviteReward == 6)
        {
            sliderAmount = 1;
        }

        Slider.value = sliderAmount;
    }
	// Update is called once per frame
	void Update () {
	}
    void InvitedFriendsChange(object obj)
    {
        // The watched value arrives as a List<object>, and only its count is used.
        var list = obj as List<object>;
        NumofInvitedFriends.text = list.Count.ToString();
        RefreshProgressBar();
    }
    void InvitedRewardChange(object obj)
    {
        // Marks tiers as claimed and never unmarks them, so a lowered reward count leaves earlier
        // check marks on.
        for (int i = 0; i < UnitySingleton<GameManager>.Instance.InviteReward; i++)
        {
            GiftPanels[i].CheckSprite.gameObject.SetActive(true);
            GiftPanels[i].BackgroundSprite.gameObject.SetActive(true);
        }
    }
}
