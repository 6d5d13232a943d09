/*
 * Drives the main menu screen. It copies the player's coins, jewels, experience and action points
 * from GameManager into widgets, switches between the page roots, fills a paged friend ranking
 * list and shows the ability and item detail panel. OnEnable reads current values and registers
 * watchers on GameManager value keys, and OnDisable removes them, so label updates arrive only
 * while the screen is enabled. Selections flow through Selected into ReflashSelectionInfo, which
 * fills the shared detail panel, and FunctionButtonClick sends the chosen upgrade or purchase
 * through ServerRequest. Coin and jewel labels animate through tweens and can show a pending cost
 * subtracted from the real balance.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SpeedRunning.Config;

public class MainUI : MonoBehaviour {
	/// <summary>
	/// Keys passed to DataTableManager.GetString for the function button text. The first is used
	/// for ability levels below 30, and the other two for the flag 15 item, chosen by whether it is
	/// owned.
	/// </summary>
	const ushort UPGRADE_BUTTON_LABEL = 5252;
	const ushort BUY_BUTTON_LABEL = 5281;
	const ushort REFRASH_BUTTON_LABEL = 5282;

	/// <summary>
	/// Name and info string keys for the item selections with flags 10 to 15. Flag 15 has two info
	/// keys, chosen by whether its Amount is above zero.
	/// </summary>
	const ushort ITEM_1_NAME = 5254;
	const ushort ITEM_1_INFO = 5255;
	const ushort ITEM_2_NAME = 5256;
	const ushort ITEM_2_INFO = 5257;
	const ushort ITEM_3_NAME = 5258;
	const ushort ITEM_3_INFO = 5259;
	const ushort ITEM_4_NAME = 5260;
	const ushort ITEM_4_INFO = 5261;
	const ushort ITEM_5_NAME = 5262;
	const ushort ITEM_5_INFO = 5263;
	const ushort ITEM_6_NAME = 5264;
	const ushort ITEM_6_INFO_BUY = 5265;
	const ushort ITEM_6_INFO_REFRESH = 5266;

	/// <summary>
	/// Format strings for the countdowns. The rank one receives days, hours, minutes and seconds;
	/// the action point one receives two values, minutes then seconds.
	/// </summary>
	const ushort RANK_RESET_REST_TIME = 5224;
	const ushort AP_RECOVER_REST_TIME = 5225;

	const ushort DAILY_REWARD = 5221;

	[SerializeField]
	public GameObject Page1;
	[SerializeField]
	public GameObject Page2;
	[SerializeField]
	public GameObject PageOther;

	[SerializeField]
	NumberUI_UInt CoinLabel;
	/// <summary>
	/// Optional tween on the same object as CoinLabel, found in Awake. When it exists, coin values
	/// are animated through it instead of being written to the label directly.
	/// </summary>
	TweenNumberUI_UInt CoinEffect;
	/// <summary>
	/// Pending coin spend set by SetTempCoinCost and subtracted from every incoming balance in
	/// CoinChange, so the label shows what would remain after the cost.
	/// </summary>
	uint tempCoinCost = 0;

	[SerializeField]
	NumberUI_UInt JewelLabel;
	TweenNumberUI_UInt JewelEffect;
	uint tempJewelCost = 0;

	[SerializeField]
	UIProgressBar EXPBar;
	[SerializeField]
	UILabel EXPLabel;

	[SerializeField]
	UILabel ActionPointRecoverTimeLabel;
	[SerializeField]
	SpriteCounter ActionPoint;
	[SerializeField]
	UILabel ActionPointLabel;
	[SerializeField]
	TweenPosition ActionEffect;

	[SerializeField]
	UIButton ADWall;
	[SerializeField]
	UISprite NewMailNotice;
	[SerializeField]
	UILabel NextRankResetTimeLabel;

	[SerializeField]
	UIButton InviteButton;
	[SerializeField]
	UIGrid RankingGrid;
	/// <summary>
	/// Ranking rows. Element 0 is the template that is cloned to grow the array, so rows are added
	/// only when it is assigned.
	/// </summary>
	[SerializeField]
	FriendRankDisplayer[] FriendDisplayer = new FriendRankDisplayer[0];
	/// <summary>
	/// At most 50 rows exist. Pages advance by displayLimit minus columnsPerPage entries, so
	/// consecutive pages share 5 entries.
	/// </summary>
	int displayLimit = 50;
	int columnsPerPage = 5;
	SpringPanelExtend springPanel;
	UIScrollView scrollView;
	/// <summary>
	/// Page index into the rank data, and the page from before the latest spring move.
	/// isLoadingPage stops a second page coroutine from starting while one is still filling rows.
	/// </summary>
	int currentPage;
	int lastPage;
	bool isLoadingPage;

	[SerializeField]
	UILabel QuickIdLabel;

	//upgrade page
	[SerializeField]
	UIButton StartButton;
	[SerializeField]
	UIButton AttributeButton;
	[SerializeField]
	UILabel AttributeButtonLabel;
	[SerializeField]
	UILabel AttributeCost;
	[SerializeField]
	UILabel AttributeLV;
	[SerializeField]
	UISprite AttributeIcon;

	[SerializeField]
	ItemSelection[] Items = new ItemSelection[0];
	/// <summary>
	/// Last selection passed to Selected; FunctionButtonClick acts on its flag.
	/// </summary>
	ItemSelection curSelection;

	[SerializeField]
	UISprite SelectionBorder;
	[SerializeField]
	UISprite SelectionIcon;
	[SerializeField]
	UILabel SelectionLabel;
	[SerializeField]
	UILabel SelectionLVLabel;
	[SerializeField]
	UILabel SelectionInfoLabel;

	[SerializeField]
	UIButton FunctionButton;
	[SerializeField]
	UILabel FunctionButtonLabel;
	[SerializeField]
	UISprite CostCoinIcon;
	[SerializeField]
	UILabel CostCoinLabel;
	[SerializeField]
	UISprite RandomEffectBack;
	[SerializeField]
	UILabel RandomEffectLabel;

	DateTime nextRankResetTime;
	DateTime actionPointRecoverTime;

	/// <summary>
	/// Minutes needed to restore one action point. With at most 5 points shown, a full restore
	/// takes 40 minutes.
	/// </summary>
	float perAPRestoreMin = 8;

	/// <summary>
	/// String keys for the random effect text, indexed by the flag 15 item's amount minus one, so
	/// only amounts 1 to 11 show text.
	/// </summary>
	static ushort[] ITEM_6_EFFECT = new ushort[]{ 5267, 5268, 5269, 5270, 5271, 5272, 5273, 5274, 5275, 5276, 5277 };

	/// <summary>
	/// Item flags become index plus 10, which puts them in the item branch of ReflashSelectionInfo;
	/// index 5 becomes 15, the random effect item. Items[0] is selected at once, so the array needs
	/// at least one element.
	/// </summary>
	void Awake(){
		for(int i = 0; i < Items.Length; i++){
			if(Items[i] != null){
				Items[i].flag = i + 10;
				Items[i].ObserverSelection(Selected);
			}
		}

		Selected(Items[0]);

		if(StartButton){
			EventDelegate.Add(StartButton.onClick, StartClick);
		}

		if(CoinLabel){
			CoinEffect = CoinLabel.GetComponent<TweenNumberUI_UInt>();
			if(CoinEffect){
				// The tween is disabled here so that SetCoinLabelValue finds it idle and starts it
				// only when a value changes.
				CoinEffect.enabled = false;
			}
		}

		if(JewelLabel){
			JewelEffect = JewelLabel.GetComponent<TweenNumberUI_UInt>();
			if(JewelEffect){
				JewelEffect.enabled = false;
			}
		}


	}

	void OnEnable(){
		AudioController.PlayBGM(ResourceCenter.Load("Sound/Music_Title") as AudioClip);

		int prevStageResult = PlayerPrefs.GetInt("player-cachedresult");
		QuickIdLabel.text = "ID: " + GameManager.Instance.PlayerQuickID;
		// A stored result of 1 opens the level complete screen on top of this menu.
		if(prevStageResult == 1){
			UIManager.Instance.ShowUI(UIType.LevelComplete);
		}

		HasGotDailyReward();
		// Page2 is shown before RefreshPage1 binds the ranking scroll view and starts filling
		// rows.
		GotoPage2();
		RefreshPage1();

		// Called once with null to fill the bar before the watchers take over; the argument is
		// ignored.
		EXPChange(null);
		GameManager.Instance.WatchingValue("Exp", EXPChange);
		GameManager.Instance.WatchingValue("Level", EXPChange);

		if(ActionPoint){
			// Registers for action point changes, then paints the current value at once.
			GameManager.Instance.WatchingValue("Ap", APChange);
			APChange(GameManager.Instance.Ap);
		}
		if(ActionEffect){
			ActionEffect.gameObject.SetActive(false);
			EventDelegate.Add(ActionEffect.onFinished, ActionPointEffectFinished);
		}

		if(CoinLabel){
			CoinLabel.Value = GameManager.Instance.Money;
			if(CoinEffect){
				CoinEffect.enabled = false;
				// Both ends are set to the shown value, so the next change tweens from it and not
				// from an older value.
				CoinEffect.from = CoinEffect.to = CoinLabel.Value;
			}
		}

		if(JewelLabel){
			JewelLabel.Value = GameManager.Instance.Diamond;
			if(JewelEffect){
				JewelEffect.enabled = false;
				JewelEffect.from = JewelEffect.to = JewelLabel.Value;
			}
		}

		// Watchers are added after the labels are primed. Each later change passes through
		// CoinChange or JewelChange, which remove the pending cost.
		GameManager.Instance.WatchingValue("GoldCoin", CoinChange);
		GameManager.Instance.WatchingValue("Jewel", JewelChange);

	}

	/// <summary>
	/// Removes each watcher that OnEnable added, so value changes no longer reach this screen while
	/// it is disabled.
	/// </summary>
	void OnDisable(){
		GameManager.Instance.StopWatchingValue("GoldCoin", CoinChange);
		GameManager.Instance.StopWatchingValue("Jewel", JewelChange);
		GameManager.Instance.StopWatchingValue("Ap", APChange);

		GameManager.Instance.StopWatchingValue("Exp", EXPChange);
		GameManager.Instance.StopWatchingValue("Level", EXPChange);
	}

	/// <summary>
	/// Both countdowns are recomputed every frame from the server clock rather than from a local
	/// timer.
	/// </summary>
	void Update(){
		if(NextRankResetTimeLabel){
			var time = nextRankResetTime - GameManager.Instance.ServerNowTime;
			NextRankResetTimeLabel.text = string.Format(DataTableManager.GetString(RANK_RESET_REST_TIME), time.Days, time.Hours, time.Minutes, time.Seconds);
		}

		if(ActionPointRecoverTimeLabel){
			if(ActionPoint){
					if(GameManager.Instance.APRestoreTime > GameManager.Instance.ServerNowTime){
						var time = GameManager.Instance.APRestoreTime - GameManager.Instance.ServerNowTime;
						int remainedSec = 0;
						// Only the minutes left on the current point are shown. With 20 min 30 s
						// until full restore, 20 % 8 = 4, so the label receives 4 and 30.
						remainedSec = (int)(time.Minutes % perAPRestoreMin);
						ActionPointRecoverTimeLabel.text = string.Format(DataTableManager.GetString(AP_RECOVER_REST_TIME), remainedSec, time.Seconds);
						// Points owned are derived from the remaining time. With 20.5 minutes
						// left, (40 - 20.5) / 8 = 2.43, which truncates to 2.
						ActionPoint.Value = (int)((perAPRestoreMin * 5 - (float)time.TotalSeconds / 60) / perAPRestoreMin);
						// While a level is being entered, one point is shown as already spent.
						if(ServerRequest.Instance.IsEnteringLevel){
							ActionPoint.Value--;
						}

						if(ActionPointLabel){
							ActionPointLabel.text = string.Empty;
						}
					} else {
						// When fully restored, the counter caps at five sprites and any extra
						// points appear in the label.
						ActionPoint.Value = 5;
						if(ServerRequest.Instance.IsEnteringLevel){
							if(GameManager.Instance.Ap > 5){
								if(ActionPointLabel){
									// The format shows a plus sign for positive numbers and
									// nothing for zero or negative ones. With Ap 7 while entering
									// a level, 7 - 5 - 1 gives "+1".
									ActionPointLabel.text = string.Format("{0:+0;'';''}", GameManager.Instance.Ap - 5 - 1);
								}
							} else {
								ActionPoint.Value--;
								if(ActionPointLabel){
									ActionPointLabel.text = string.Empty;
								}
							}
						} else if(ActionPointLabel){
							// With Ap 7 this shows "+2"; with Ap 5 or less it is empty.
							ActionPointLabel.text = string.Format("{0:+0;'';''}", GameManager.Instance.Ap - 5);
						}
						
						ActionPointRecoverTimeLabel.text = string.Empty;
					}
			} else {
				ActionPointRecoverTimeLabel.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Animates spending a point: it lowers the shown count by one and flies ActionEffect from that
	/// point's sprite to the start button.
	/// </summary>
	void StartClick(){
		// Ignored while a level request is running or a scene load is in progress.
		if(ServerRequest.Instance.IsEnteringLevel){
			return;
		}
		if(SceneManager_OLD.Instance.CurrentLoadSceneState != SceneManager_OLD.LoadSceneState.Normal){
			return;
		}
		if(ActionPoint && StartButton && ActionEffect){
			int apVal = 0;
			try{
				if(GameManager.Instance.APRestoreTime > GameManager.Instance.ServerNowTime){
					var time = GameManager.Instance.APRestoreTime - GameManager.Instance.ServerNowTime;
					// Uses the same point formula as Update. If an exception is thrown, apVal
					// stays at 0.
					apVal = (int)((perAPRestoreMin * 5 - (float)time.TotalSeconds / 60) / perAPRestoreMin);	
				} else {
					apVal = 5;
				}
			} catch{}
			// A new flight starts only when the previous one has finished or been hidden.
			if(!ActionEffect.enabled || !ActionEffect.gameObject.activeInHierarchy){
				// Sprite of the last owned point at index apVal - 1; with apVal 3 this is sprite
				// 2.
				UISprite leftestSprite = ActionPoint.GetSprite(apVal - 1);
				Vector3 left = Vector3.zero, right = Vector3.zero;
				if(leftestSprite){
					left = leftestSprite.transform.position;
				}
				right = StartButton.transform.position;

				ActionEffect.gameObject.SetActive(true);
				// World positions are converted into the effect's parent space so that they match
				// the tween's positions.
				if(ActionEffect.transform.parent != null){
					left = ActionEffect.transform.parent.InverseTransformPoint(left);
					right = ActionEffect.transform.parent.InverseTransformPoint(right);
				}

				ActionPoint.Value = apVal - 1;
				ActionEffect.from = left;
				ActionEffect.to = right;
				HelpTools.ReplayTween(ActionEffect);
			}
		}
	}

	/// <summary>
	/// Hides the effect once the tween ends, which lets StartClick play it again.
	/// </summary>
	void ActionPointEffectFinished(){
		if(ActionEffect){
			ActionEffect.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Values that can't be converted to int are ignored.
	/// </summary>
	void APChange(object ap){
		try{
			var val = Convert.ToInt32(ap);
			if(ActionPoint){
				ActionPoint.Value = val;
			}
		}catch{}
	}

	/// <summary>
	/// Shows the new balance minus the pending cost.
	/// </summary>
	void CoinChange(object coin){
		SetCoinLabelValue(Convert.ToUInt32(coin) - tempCoinCost);
	}

	void JewelChange(object jewel){
		SetJewelLabelValue(Convert.ToUInt32(jewel) - tempJewelCost);
	}

	/// <summary>
	/// Does nothing without at least one row template. Rows are filled over several frames by the
	/// coroutine.
	/// </summary>
	public void RefreshRankPage(){
		var rankData = GameManager.Instance.GetRankData();
		if(FriendDisplayer.Length > 0){
			StartCoroutine(RefreshRankPageAsync(rankData));
		}
	}

	/// <summary>
	/// Grows the rows to match the data, then fills them with the entries of currentPage.
	/// </summary>
	IEnumerator RefreshRankPageAsync(List<RankData> rankData){
		//if displayer less than rank data -> add to display
		if(rankData.Count >= FriendDisplayer.Length){	
			// The row count is capped at displayLimit: 120 entries give 50 rows, 12 entries give
			// 12.
			Array.Resize(ref FriendDisplayer, Mathf.Min(rankData.Count, displayLimit));
			if(FriendDisplayer[0] != null){
				for(int i = 1; i < FriendDisplayer.Length; i++){
					if(FriendDisplayer[i] == null){
						// New rows are clones of the first, with the same parent and scale, and
						// are added to the grid. One frame passes per row, so creation is spread
						// out over frames.
						FriendDisplayer[i] = Instantiate(FriendDisplayer[0]);
						FriendDisplayer[i].transform.parent = FriendDisplayer[0].transform.parent;
						FriendDisplayer[i].transform.localScale = FriendDisplayer[0].transform.localScale;
						RankingGrid.AddChild(FriendDisplayer[i].transform);
					}
					
					yield return null;
				}

				// The invite button is shown only after a Facebook login, and is then re-added to
				// the grid after the rows.
				if(FB.IsLoggedIn == false){
					InviteButton.gameObject.SetActive(false);
				} else {
					InviteButton.gameObject.SetActive(true);
					InviteButton.transform.parent = FriendDisplayer[0].transform.parent;
					RankingGrid.AddChild(InviteButton.transform);
				}


				if(RankingGrid){
					RankingGrid.repositionNow = true;
				}

			}




			if(scrollView){
				scrollView.ResetPosition();
			}

		} else if(FriendDisplayer.Length == 1){
			if(scrollView){
				scrollView.ResetPosition();
			}
		}

		int displayIndex = 0;
		int dataIndex = 0;	
		
		// Fills rows from index 0, and row dataIndex shows entry 45 * currentPage + dataIndex, so
		// page 1 starts at entry 45. The loop stops at the end of the data or after 50 filled
		// rows.
		while(dataIndex < rankData.Count){
			if(displayIndex >= displayLimit){
				break;
			}
			
			int currentIdx = ((displayLimit - columnsPerPage) * currentPage) + dataIndex;
			if(currentIdx >= rankData.Count){
				break;
			}

			if(FriendDisplayer[dataIndex] != null){
				FriendDisplayer[dataIndex].UpdateData(rankData[currentIdx]);
				displayIndex++;
			}
			dataIndex++;
		}
	}

	/// <summary>
	/// Shows Page1 and PageOther and hides Page2.
	/// </summary>
	public void GotoPage1(){
		if(Page1 != null){
			Page1.SetActive(true);
		}

		if(Page2 != null){
			Page2.SetActive(false);
		}

		if(PageOther != null){
			PageOther.SetActive(true);
		}
	}

	/// <summary>
	/// Reads the rank reset time, the mail flag and the balance, binds to the ranking grid's scroll
	/// components and refills the ranking.
	/// </summary>
	void RefreshPage1(){
		nextRankResetTime = GameManager.Instance.RankResetTime;
		
		if(NewMailNotice){
			NewMailNotice.enabled = GameManager.Instance.HasNewMail;
		}
		
		// Shows the full balance, without the pending cost.
		SetCoinLabelValue(GameManager.Instance.Money);
		

		scrollView = RankingGrid.GetComponent<UIScrollView>();
		springPanel = RankingGrid.GetComponent<SpringPanelExtend>();
		// Removing before adding keeps a single springBegin handler across repeated refreshes.
		springPanel.onBegin -= springBegin;
		springPanel.onBegin += springBegin;

		RefreshRankPage();
	}

	/// <summary>
	/// Shows Page1 and Page2 and hides PageOther.
	/// </summary>
	public void GotoPage2(){
		if(Page1 != null){
			Page1.SetActive(true);
		}

		if(Page2 != null){
			Page2.SetActive(true);
		}

		
		if(PageOther != null){
			PageOther.SetActive(false);
		}
	}

	/// <summary>
	/// Hides Page2 and shows PageOther with the rank window. It also closes the mail, settings and
	/// global ranking windows, then refreshes the ranking.
	/// </summary>
	public void GotoPageOther(){
		if(Page2 != null){
			Page2.SetActive(false);
		}
		
		if(PageOther != null){
			PageOther.SetActive(true);
		}

		UIManager.Instance.ShowUI(UIType.RankUI);
		UIManager.Instance.HideUI(UIType.MailBox);
		UIManager.Instance.HideUI(UIType.GameSettings);
		UIManager.Instance.HideUI(UIType.GlobalRankingUI);

		RefreshPage1();
	}

	/// <summary>
	/// Refreshes only the pages that are currently visible in the hierarchy.
	/// </summary>
	public void ReflashContent(){
		if(Page1.activeInHierarchy){
			RefreshPage1();
		}

		if(Page2.activeInHierarchy){
			GotoPage2();
		}
	}

	/// <summary>
	/// The bar shows progress from the previous level's threshold to the current one. Thresholds of
	/// 100 and 250 with 160 exp give 60 / 150 = 0.4, and the label reads 40%.
	/// </summary>
	public void EXPChange(object obj){
		if(EXPBar){
			var lv = GameManager.Instance.Level;
			var exp = GameManager.Instance.Exp;

			LVData curData = DataTableManager.GetData(EnumDataTables.LV, lv) as LVData;
			LVData prevData = DataTableManager.GetData(EnumDataTables.LV, lv - 1) as LVData;

			if(curData != null && prevData != null){
				var totalNeedEXP = curData.PlayerExp - prevData.PlayerExp;
				if(totalNeedEXP != 0){
					EXPBar.value = (float)(exp - prevData.PlayerExp) / totalNeedEXP;
				} else {
					// A zero span or a missing table row shows a full bar.
					EXPBar.value = 1;
				}
			} else {
				EXPBar.value = 1;
			}
			EXPLabel.text = Mathf.Floor(EXPBar.value * 100) + "%";
		}
	}


	//item
	public void Selected(ItemSelection select){
		GameManager.Instance.CheckItemUsingSetting();
		curSelection = select;
		if(curSelection != null){
			ReflashSelectionInfo(curSelection);
			if(SelectionBorder){
				SelectionBorder.transform.position = curSelection.transform.position;
			}

			// Flags 10 to 14 toggle the item, and the stored state is whatever SetItemUsing
			// returns. The flag 15 item is bought through the function button instead.
			if(curSelection.flag >= 10 && curSelection.flag != 15){
				curSelection.Selected = GameManager.Instance.SetItemUsing(curSelection.flag - 10, !curSelection.Selected);
			}
		}
		// Only the first five items have a using state; the sixth is skipped.
		for(int i = 0; i < Items.Length && i < 5; i++){
			if(Items[i] != null){
				Items[i].Selected = GameManager.Instance.GetItemUsing(i);
			}
		}
		SetCoinLabelValue(GameManager.Instance.Money - GameManager.Instance.GetTotalItemCost());
	}

	/// <summary>
	/// Skipped while this screen is inactive. Flags below 10 are abilities, and flags of 10 and
	/// above are items.
	/// </summary>
	void ReflashSelectionInfo(ItemSelection select){
		if(!gameObject.activeInHierarchy){
			return;
		}

		if(select != null){
			if(select.flag < 10){
				AbilityData abData = null;
				int abID = 0;
				
				// The ability ID is looked up for the next level. Flags other than 0, 1 and 2 keep
				// ID 0.
				switch(select.flag){
				case 0:{
					abID = GameConfig.GetHPAbilityID(select.Level + 1);
					break;
				}
				case 1:{
					abID = GameConfig.GetScoreAbilityID(select.Level + 1);
					break;
				}
				case 2:{
					abID = GameConfig.GetMoneyAbilityID(select.Level + 1);
					break;
				}
				}
				
				abData = DataTableManager.GetData(EnumDataTables.Ability, abID) as AbilityData;
				// A loaded record with ID 0 clears the panel.
				if(abData.ID != 0){
					if(SelectionIcon){
						if(select.ItemIcon){
							SelectionIcon.atlas = select.ItemIcon.atlas;
							SelectionIcon.spriteName = abData.Icon;
							// The local scale is saved before MakePixelPerfect and restored after
							// it.
							Vector3 localScale = SelectionIcon.transform.localScale;
							SelectionIcon.MakePixelPerfect();
							SelectionIcon.transform.localScale = localScale;
						} else {
							SelectionIcon.atlas = null;
							SelectionIcon.spriteName = string.Empty;
						}
					}
					if(SelectionLabel){
						SelectionLabel.text = DataTableManager.GetString(abData.AbilityName);
					}
					if(SelectionLVLabel){
						SelectionLVLabel.text = DataTableManager.GetString(abData.LVName);
					}
					if(SelectionInfoLabel){
						SelectionInfoLabel.text = DataTableManager.GetString(abData.AbilityInfo);
					}
					if(CostCoinLabel){
						// Level 30 is the cap: no cost is shown, and the button is disabled and
						// labelled Max.
						if(select.Level < 30){
							CostCoinLabel.text = abData.Goldcast.ToString();
						} else {
							CostCoinLabel.text = string.Empty;
						}
					}
					if(CostCoinIcon){
						CostCoinIcon.enabled = select.Level < 30;
					}
				} else {
					if(SelectionIcon){
						SelectionIcon.atlas = null;
						SelectionIcon.spriteName = string.Empty;
					}
					if(SelectionLabel){
						SelectionLabel.text = string.Empty;
					}
					if(SelectionLVLabel){
						SelectionLVLabel.text = string.Empty;
					}
					if(SelectionInfoLabel){
						SelectionInfoLabel.text = string.Empty;
					}
					if(CostCoinLabel){
						CostCoinLabel.text = string.Empty;
					}
					if(CostCoinIcon){
						CostCoinIcon.enabled = false;
					}
				}
				
				if(FunctionButton){
					FunctionButton.gameObject.SetActive(true);
					FunctionButton.isEnabled = select.Level < 30;
				}
				
				if(FunctionButtonLabel){
					FunctionButtonLabel.gameObject.SetActive(true);
					if(select.Level < 30){
						FunctionButtonLabel.text = DataTableManager.GetString(UPGRADE_BUTTON_LABEL);
					} else {
						FunctionButtonLabel.text = "Max";
					}
				}
				
				if(RandomEffectBack){
					RandomEffectBack.enabled = false;
				}
				
				if(RandomEffectLabel){
					RandomEffectLabel.text = string.Empty;
				}
			} else {
				if(SelectionIcon){
					if(select.ItemIcon){
						SelectionIcon.atlas = select.ItemIcon.atlas;
						SelectionIcon.spriteName = select.ItemIcon.spriteName;
						Vector3 localScale = SelectionIcon.transform.localScale;
						SelectionIcon.MakePixelPerfect();
						SelectionIcon.transform.localScale = localScale;
					} else {
						SelectionIcon.atlas = null;
						SelectionIcon.spriteName = string.Empty;
					}
				}

				string name = string.Empty;
				string info = string.Empty;
				uint cost = 0;
				
				switch(select.flag){
				case 10:{
					name = DataTableManager.GetString(ITEM_1_NAME);
					info = DataTableManager.GetString(ITEM_1_INFO);
					cost = GameConfig.ItemPrice[0];
					break;
				}
				case 11:{
					name = DataTableManager.GetString(ITEM_2_NAME);
					info = DataTableManager.GetString(ITEM_2_INFO);
					cost = GameConfig.ItemPrice[1];
					break;
				}
				case 12:{
					name = DataTableManager.GetString(ITEM_3_NAME);
					info = DataTableManager.GetString(ITEM_3_INFO);
					cost = GameConfig.ItemPrice[2];
					break;
				}
				case 13:{
					name = DataTableManager.GetString(ITEM_4_NAME);
					info = DataTableManager.GetString(ITEM_4_INFO);
					cost = GameConfig.ItemPrice[3];
					break;
				}
				case 14:{
					name = DataTableManager.GetString(ITEM_5_NAME);
					info = DataTableManager.GetString(ITEM_5_INFO);
					cost = GameConfig.ItemPrice[4];
					break;
				}
				case 15:{
					name = DataTableManager.GetString(ITEM_6_NAME);
					if(select.Amount > 0){
						// The flag 15 item costs 600 to refresh once owned and 1200 to buy.
						cost = 600;
						info = DataTableManager.GetString(ITEM_6_INFO_REFRESH);
					} else {
						cost = 1200;
						info = DataTableManager.GetString(ITEM_6_INFO_BUY);
					}
					break;
				}
				}
				
				if(SelectionLabel){
					SelectionLabel.text = name;
				}
				if(SelectionLVLabel){
					SelectionLVLabel.text = string.Empty;
				}
				if(SelectionInfoLabel){
					SelectionInfoLabel.text = info;
				}
				if(CostCoinLabel){
					// Owned items other than flag 15 are shown as FREE, with no coin icon.
					if(select.Amount > 0 && select.flag != 15){
						CostCoinLabel.text = "FREE";
					} else {
						CostCoinLabel.text = cost.ToString();
					}
				}

				if(CostCoinIcon){
					CostCoinIcon.enabled = select.Amount == 0 || select.flag == 15;
				}

				// Only flag 15 has a function button; other items are toggled by selecting them.
				if(FunctionButton){
					FunctionButton.gameObject.SetActive(select.flag == 15);
					FunctionButton.isEnabled = true;
				}
				
				if(FunctionButtonLabel){
					FunctionButtonLabel.gameObject.SetActive(select.flag == 15);
					if(select.Amount > 0){
						FunctionButtonLabel.text = DataTableManager.GetString(REFRASH_BUTTON_LABEL);
					} else {
						FunctionButtonLabel.text = DataTableManager.GetString(BUY_BUTTON_LABEL);
					}
				}
				
				if(RandomEffectBack){
					RandomEffectBack.enabled = select.Amount > 0 && select.flag == 15;
				}
				
				if(RandomEffectLabel){
					if(select.Amount > 0 && select.flag == 15){
						// GetItemAmount(5) of 3 shows ITEM_6_EFFECT[2]. Amounts outside 1 to 11
						// leave the label unchanged.
						int autoUp = GameManager.Instance.GetItemAmount(5) - 1;
						if(autoUp >= 0 && autoUp < ITEM_6_EFFECT.Length){
							RandomEffectLabel.text = DataTableManager.GetString(ITEM_6_EFFECT[autoUp]);
						}
					} else {
						RandomEffectLabel.text = string.Empty;
					}
				}
			}
		}
	}

	/// <summary>
	/// While the tween is running, only its target moves; otherwise it restarts from the value
	/// currently shown. Without a tween, the label is set directly.
	/// </summary>
	void SetCoinLabelValue(uint value){
		if(CoinEffect){
			if(CoinEffect.enabled){
				CoinEffect.to = value;
			} else {
				CoinEffect.to = value;
				CoinEffect.from = CoinEffect.value;
				HelpTools.ReplayTween(CoinEffect);
			}
		} else if(CoinLabel){
			CoinLabel.Value = value;
		}
	}

	/// <summary>
	/// Stores a pending spend and shows the balance minus it.
	/// </summary>
	public void SetTempCoinCost(uint value){
		tempCoinCost = value;
		SetCoinLabelValue(GameManager.Instance.Money - tempCoinCost);
	}

	void SetJewelLabelValue(uint value){
		if(JewelEffect){
			if(JewelEffect.enabled){
				JewelEffect.to = value;
			} else {
				JewelEffect.to = value;
				JewelEffect.from = JewelEffect.value;
				HelpTools.ReplayTween(JewelEffect);
			}
		} else if(JewelLabel){
			JewelLabel.Value = value;
		}
	}

	public void SetTempJewelCost(uint value){
		tempJewelCost = value;
		SetJewelLabelValue(GameManager.Instance.Diamond - tempJewelCost);
	}

	/// <summary>
	/// Shows the daily reward message, then clears the flag through InitDailyReward(false) so the
	/// message is not shown on the next enable.
	/// </summary>
	void HasGotDailyReward(){
		if(GameManager.Instance.GotDailyReward){
			string msg = DataTableManager.GetString(DAILY_REWARD);
			SharedMsgUI.Instance.ShowMsg(string.Empty, msg, DataTableManager.GetString(5068), null);
			GameManager.Instance.InitDailyReward(false);
		}
	}

	/// <summary>
	/// Flags 0 to 2 send an attribute upgrade with the flag as its ID, and flag 15 buys the random
	/// effect item. Other flags do nothing.
	/// </summary>
	public void FunctionButtonClick(){
		if(curSelection != null){
			switch(curSelection.flag){
			case 0:
			case 1:
			case 2:
				ServerRequest.Instance.StrengthenAttribute((byte)curSelection.flag);
				break;
			case 15:
				ServerRequest.Instance.BuyRandomEffectItem();
				break;
			}
		}
	}

	public void AttributeButtonClick(){
		// Always sends attribute ID 2, whatever is selected.
		ServerRequest.Instance.StrengthenAttribute((byte)2);//money
	}

	/// <summary>
	/// A spring move with negative y loads the previous page; any other move loads the next.
	/// lastPage records the page from before the move, so the coroutine can tell whether the page
	/// changed.
	/// </summary>
	void springBegin(Vector3 pos){
		var rankData = GameManager.Instance.GetRankData();
		lastPage = currentPage;
		if(pos.y < 0){
			if(isLoadingPage == false){
				StartCoroutine(previousPage(rankData));
			}
		} else {
			if(isLoadingPage == false){
				StartCoroutine(nextPage(rankData));
			}
		}
	}

	IEnumerator nextPage(List<RankData> rankData){
		currentPage++;
		// The advance is undone when the new page would start within 5 entries of the end. With 60
		// entries, page 1 gives 50 < 60 and is kept; with 50 entries it is undone.
		if(currentPage * (displayLimit - columnsPerPage) + columnsPerPage >= rankData.Count){
			currentPage--;
		}

		// An unchanged page ends without refilling the rows.
		if(lastPage == currentPage){
			yield break;
		}
		isLoadingPage = true;

		// Waits for the rows to be filled before resetting the scroll and clearing the loading
		// flag.
		yield return StartCoroutine(RefreshRankPageAsync(rankData));
		scrollView.ResetPosition();
		isLoadingPage = false;
	}

	IEnumerator previousPage(List<RankData> rankData){
		currentPage--;
		if(currentPage < 0){
			currentPage = 0;
		}

		if(lastPage == currentPage){
			yield break;
		}
		isLoadingPage = true;

		yield return StartCoroutine(RefreshRankPageAsync(rankData));
		// Bounds are recomputed for the refilled rows, then the drag is set to vertical amount 1,
		// once with each value of the last argument.
		scrollView.InvalidateBounds();
		scrollView.SetDragAmount(0, 1, false);
		scrollView.SetDragAmount(0, 1, true);
		isLoadingPage = false;
	}

	public void ShowUserInfo(){
		GameManager.Instance.ShowUserInfo();
	}

	public void OpenMiracleADWall(){
		MiracleSDK.OpenADWall(string.Empty);
	}
}
