/*
 * Acts as the global singleton that outlives scene changes and holds the player's session. Most
 * player getters forward to a PlayerData object, which Start creates and UpdatePlayerData fills,
 * so those getters throw before Start has run. The class also handles scene changes, letterboxing
 * of every camera except a background one, pause state, the choice of items to use, news mails and
 * ad prompts. Item choices persist as a bit mask under PlayerPrefs "itemusing". News-mail read
 * flags are saved under "activitymail" on quit and restored by IniActivityMail. LeaveRunScene
 * counts finished runs, and that count decides when CheckAndShowAD opens the ad UI after
 * StartScreen loads.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using LinqExtensions;
using MiniJSON;
using SpeedRunning.Config;

/// <summary>
/// 遊戲管理員。(遊戲全域管理系統)
/// </summary>
public class GameManager : UnitySingleton<GameManager> 
{

	/// <summary>
	/// Copied from the player data's GUID each time UpdatePlayerData runs.
	/// </summary>
	public string AccountGuid;
	/// <summary>
	/// Non-null only while a level is running; gameIsPlaying reads it, and the Escape quit prompt
	/// appears only when it is null.
	/// </summary>
	public LevelControl MainLevelControl;				// 主遊戲程式。
	private PlayerData m_playerData;
	public string StartLevelName = "Difficulty_Starting_point";
	public string EndLevelName = "Difficulty_Starting_desti";
	public string TutorialLevelName = "Guide00";
	/// <summary>
	/// Base address handed to ResourceCenter.InitialInstance in Start; CheckDataUpdate later
	/// re-initializes ResourceCenter with its own asset bundle URL.
	/// </summary>
	public string FileServerUrl = "http://203.0.113.10/GameFiles/com.cynelor.speedrunning/android/";
	public bool KeyboardEnabled = false;
	public bool IsBindingAccountToFB;
	/// <summary>
	/// Loaded from the JSON array in PlayerPrefs "invited-names" and extended by CacheInvitedName;
	/// additions stay in memory and are not written back here.
	/// </summary>
	private List<string> m_invitedFriendNames = new List<string>();

	/// <summary>
	/// 全服排名
	/// </summary>
	private List<object> topGlobalPlayerScores = new List<object>();
	/// <summary>
	/// 複合使用名稱和分數
	/// </summary>
	private Dictionary<string, object> myRankAndScore = new Dictionary<string, object>();
	
	/// <summary>
	/// Returns the live list; UpdateGlobalScores swaps in a new list, so a reference a caller kept
	/// earlier does not see later data.
	/// </summary>
	public List<object> TopGlobalPlayerScores {
		get { return topGlobalPlayerScores; }
	}
	
	/// <summary>
	/// Same as above: UpdateMyRank replaces the dictionary, and ClearGlobalRankingData empties
	/// whichever one is current.
	/// </summary>
	public Dictionary<string, object> MyRankAndScore {
		get { return myRankAndScore; }
	}
	
	private DateTime m_ServerLoginTime;
	private DateTime m_ClientLoginTime;
	
	/// <summary>
	/// Estimates server time as the server login time plus the client time elapsed since the client
	/// login. Example: server login 10:00, client login 09:58, client now 10:03 gives 10:05. The
	/// result is then passed through ToUniversalTime, so the DateTimeKind of the value given to
	/// InitServerLoginTime decides whether it shifts.
	/// </summary>
	public DateTime ServerNowTime { get { return (m_ServerLoginTime + (DateTime.Now - m_ClientLoginTime)).ToUniversalTime(); } }

	public DateTime ServerLoginTime { get { return m_ServerLoginTime; } }

	public DateTime ClientLoginTime { get { return m_ClientLoginTime; } }


	/// <summary>
	/// 遊戲暫停狀態。(通常進入選單時，遊戲便呈現暫停狀態。)
	/// </summary>
	/// <value><c>true</c> if this instance is pause; otherwise, <c>false</c>.</value>
	public bool gameIsPause { get; protected set; }


	/// <summary>
	/// 遊戲是否進行中的判斷。(通常在選單中為否。)
	/// </summary>
	/// <value><c>true</c> if this instance is playing; otherwise, <c>false</c>.</value>
	public bool gameIsPlaying {
		// True for as long as a level controller is assigned.
		get { return MainLevelControl != null; }
	}

	
	
	/// <summary>
	/// May be set in the inspector; otherwise Start builds one.
	/// </summary>
	[SerializeField]
	private Camera backGroundCamera;

	/// <summary>
	/// These three read linkUrls, which is null until InitLinkUrls finds its row, so reading them
	/// earlier throws.
	/// </summary>
	public string GameNoticeUrl {
		get { return linkUrls.Link_URL_1; }
	}
	public string GameFAQUrl {
		get { return linkUrls.Link_URL_2; }
	}
	public string GameOfficialWebsite {
		get { return linkUrls.Link_URL_FB; }
	}
	
	/// <summary>
	/// Kept in PlayerPrefs so it survives restarts; LeaveRunScene raises it,
	/// UpdateGameCompleteCount resets it, and CheckAndShowAD tests it.
	/// </summary>
	public int GameCompleteCount {
		get { return PlayerPrefs.GetInt ("GameCompleteCount", 0); }
		set { PlayerPrefs.SetInt ("GameCompleteCount", value); }
	}

	
	
	public void InitLinkUrls() {
		var datas = new List<object> (DataTableManager.GetAllDataOfOneType(EnumDataTables.LinkUrl));
		// Picks the LinkUrl row whose ID is 4; with no such row Find returns null, and a row that
		// is not LinkData throws inside the cast.
		linkUrls = (LinkData)datas.Find (data => ((LinkData)data).ID == 4);
	}
	
	public void ClearGlobalRankingData() {
		topGlobalPlayerScores.Clear();
		myRankAndScore.Clear ();
	}
	
	/// <summary>
	/// Stores the caller's list itself, without copying it.
	/// </summary>
	public void UpdateGlobalScores(List<object> newData) {
		topGlobalPlayerScores = newData;
	}
	
	public void UpdateMyRank(Dictionary<string, object> newData) {
		myRankAndScore = newData;
	}

	void Start() {
		// Billing availability is known only once the store raises one of these events; until then
		// IsBillingSupported stays false.
		Cynelor.Store.StoreEvents.OnBillingNotSupported += () => IsBillingSupported = false;
		Cynelor.Store.StoreEvents.OnBillingSupported += () => IsBillingSupported = true;
		// The fallback camera has depth -10 so it draws first, renders no layers and clears to a
		// transparent color; SetCamera skips it, so it keeps the full screen behind the
		// letterboxed cameras.
		if (!backGroundCamera) {
			backGroundCamera = new GameObject("BackGroundCamera").AddComponent<Camera>();
			backGroundCamera.depth = -10f;
			backGroundCamera.cullingMask = 0;
			backGroundCamera.backgroundColor = Color.clear;
		}
		// Kept across scene loads so the letterbox backdrop stays in place.
		DontDestroyOnLoad (backGroundCamera);
		// Letterboxing depends on the screen size, so it is recomputed whenever the UI reports a
		// resize.
		UICamera.onScreenResize += SetCamera;
		SetCamera ();
		// This manager must also persist, because later scenes reach it through the singleton.
		DontDestroyOnLoad(gameObject);

		ChangeToScene ("LoginScreen");
		ResourceCenter.InitialInstance (FileServerUrl);
		// Created only here, so UpdatePlayerData and the player getters work only after Start.
		m_playerData = new PlayerData ();
		m_invitedFriendNames = new List<string> ();
		RefreshInvitedFriendNames ();
	}
	
	/// <summary>
	/// Rebuilds the cached names from PlayerPrefs; a stored value that does not parse to a JSON
	/// list makes the cast give null and the foreach throw, and non-string entries are added as
	/// null.
	/// </summary>
	public void RefreshInvitedFriendNames() {
		m_invitedFriendNames.Clear ();
		var friendNamesString = PlayerPrefs.GetString ("invited-names");
		if (!string.IsNullOrEmpty (friendNamesString)) {
			var friendNames = Json.Deserialize(friendNamesString) as List<object>;
			foreach (var name in friendNames) {
				m_invitedFriendNames.Add (name as string);
			}
		}
	}

	void Update() {
		// Escape asks whether to quit only outside a level; QuitGameConfirm runs if the player
		// confirms.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (!gameIsPlaying) {
				SharedMsgUI.Instance.ShowMsg(DataTableManager.GetString(5237), DataTableManager.GetString((ushort)5068), DataTableManager.GetString((ushort)5067),
				                             () => QuitGameConfirm(), null);		
			}
		}
	}

	/// <summary>
	/// Saves each news mail's unread flag keyed by its dataID; for duplicate IDs the first mail
	/// wins. The keys become JSON strings, which IniActivityMail parses back with UInt16.TryParse.
	/// </summary>
	void OnApplicationQuit() {
		var storeDic = new Dictionary<ushort, bool> ();
		foreach (var kv in NewsMail.Select (md => new KeyValuePair<ushort, bool> (md.dataID, md.NewMail)).ToList()) {
			if (!storeDic.ContainsKey (kv.Key)) storeDic.Add (kv.Key, kv.Value);
		}
		PlayerPrefs.SetString ("activitymail", Json.Serialize (storeDic));
		PlayerPrefs.Save ();
	}

	void OnLevelWasLoaded(int index) {
		SetCamera ();
		// The ad check is armed by LeaveRunScene and runs once, on the first later load of
		// StartScreen; the flag is cleared before the ad UI is shown.
		if (checkADAfterLevelLoaded && SceneManager_OLD.IsLastLoadedScene("StartScreen")) {
			checkADAfterLevelLoaded = false;
			CheckAndShowAD ();
		}
	}
	
	private void SetCamera() {
		// Computes the viewport height for a 16:9 landscape view, capped at 1 and centered
		// vertically. Example 1024x768: 768/1024*16 = 12, 9/12 = 0.75, startY = 0.125. Screens
		// 16:9 or wider get 1 and no bars.
		float newAspectRatio = 9f / ((float)Screen.height / (float)Screen.width * 16f);
		newAspectRatio = Mathf.Min (newAspectRatio, 1f);
		float startY = (1f - newAspectRatio) * 0.5f;
		// Every camera except the background one gets the same centered rect, including cameras
		// added by the newly loaded scene.
		foreach (var camera in Camera.allCameras) {
			if (camera != backGroundCamera) {
				camera.rect = new Rect(0, startY, 1, newAspectRatio);
			} 
		}
	}

	public void EnterRunScene() {
		UnitySingleton<ServerRequest>.Instance.EnterLevel ();
	}
	
	public void ChangeToScene(string sceneName) {
		UnitySingleton<SceneManager_OLD>.Instance.StartLoadingScene (sceneName);
	}
	
	public void ChangeToStartScreen() {
		ChangeToScene ("StartScreen");
	}
	
	/// <summary>
	/// Does nothing if StartScreen was the last scene loaded. Otherwise it loads the
	/// ReleaseResource scene, and a nonzero "player-rank" counts the run as complete and arms the
	/// ad check.
	/// </summary>
	public void LeaveRunScene() {
		if (SceneManager_OLD.IsLastLoadedScene ("StartScreen"))
			return;

		ChangeToScene ("ReleaseResource");
		int finalRank = PlayerPrefs.GetInt ("player-rank");
		if (finalRank != 0) {
			GameCompleteCount += 1;
			checkADAfterLevelLoaded = true;
		}
	}

	public void StartCheckUpdate(int latestFileVersion) {
		StartCoroutine (CheckDataUpdate (latestFileVersion));
	}

	/// <summary>
	/// Run after asset files change: drops cached resources, reloads every data table, rereads the
	/// link row, redraws the main UI if it is showing, and marks the version as checked.
	/// </summary>
	public void FinishFileUpdate() {
		ResourceCenter.ClearAll();
		DataTableManager.Instance.ReloadAllData ();
		InitLinkUrls ();
		if (UnitySingleton<UIManager>.Instance.IsUIShow (UIType.Main))
			UnitySingleton<UIManager>.Instance.ReflashUI (UIType.Main);
		IsFileVersionChecked = true;
	}

	/// <summary>
	/// 檢查資料更新。
	/// </summary>
	/// <returns>The data update.</returns>
	private System.Collections.IEnumerator CheckDataUpdate(int latestFileVersion) {
		// Polls once per frame until ResourceCenter stops updating; the new version goes into
		// "fver" and FinishFileUpdate runs only after that.
		ResourceCenter.InitialInstance (ResourceCenter.AssetbundleUrl);
		ResourceCenter.StartUpdate ();
		while (ResourceCenter.IsUpdating) {
			yield return new WaitForEndOfFrame();
		}
		PlayerPrefs.SetInt("fver", latestFileVersion);
		FinishFileUpdate ();
	}

	/// <summary>
	/// Only refreshes PlayerData through UpdateData and copies its GUID.
	/// </summary>
	public void UpdatePlayerData(Dictionary<string,object> data) {
		m_playerData.UpdateData (data);
		AccountGuid = m_playerData.GUID;
	}
	//---------------------- player data
	public string PlayerGUID { get { return m_playerData.GUID; } }
	public string FBID { get { return m_playerData.FBID; } }
	public string PlayerAccessToken { get { return m_playerData.PlayerAccessToken; } }

	public string PlayerQuickID { get{ return m_playerData.QuickID; } }
	//物品
	public uint Diamond { get{ return m_playerData.Jewel; } }
	public uint Money { get{ return m_playerData.GoldCoin; } }
	public uint GiftPoint { get{ return m_playerData.GiftPoint; } }
	public byte Ap { get { return m_playerData.Ap; } }
	/// <summary>
	/// The stored full-AP time is returned converted to UTC.
	/// </summary>
	public DateTime APRestoreTime { get{ return m_playerData.APFullTime.ToUniversalTime(); } }
	//基本素質
	public uint Exp { get { return m_playerData.Exp; } }
	public byte Level { get { return m_playerData.Level; } }
	public uint Score {	get { return m_playerData.Score; } }
	public byte HpBonusLevel { get { return m_playerData.HpBonusLevel; } }
	public byte BallonBonusLevel { get { return m_playerData.BallonBonusLevel; } }
	public byte CoinBonusLevel { get { return m_playerData.CoinBonusLevel; } }
	public byte InviteReward { get { return m_playerData.InviteReward; } }
	public DateTime RankResetTime { get{ return m_playerData.RankResetTime; } }
	public List<string> InvitedFriends { get { return m_playerData.InvitedFriends; } }
	public List<string> InvitedFriendNames { get { return m_invitedFriendNames; } }
	public Dictionary<string, MailData> MailBox { get { return m_playerData.MailBox; } }
	public Dictionary<string, DateTime> MailSendMark { get { return m_playerData.MailSendMark; } }
	public List<MailData> NewsMail { get {return m_playerData.NewsMail; } } 
	
	/// <summary>
	/// True if the mailbox holds any mail not marked deleted, or any news mail is still flagged
	/// new. A null MailBox returns false before the news mails are checked.
	/// </summary>
	public bool HasNewMail { get {
			if (m_playerData.MailBox == null) return false;
			if (m_playerData.MailBox.Values.LinqFirstOrDefault (md => !md.IsDelete ()) != null) return true;
			if (NewsMail.LinqFirstOrDefault (md => md.NewMail) != null) return true;
			return false;
		}
	}
	
	/// <summary>
	/// Skips names already cached; the list is not persisted here.
	/// </summary>
	public void CacheInvitedName(string name) {
		if (!m_invitedFriendNames.Contains (name))
			m_invitedFriendNames.Add (name);
	}
	//卡带
	public byte TreasureBoxCapacity { get { return m_playerData.TreasureBoxCapacity; } }
	public byte TreasureUseSlot1 { get { return m_playerData.TreasureUseSlot1; } }
	public byte TreasureUseSlot2 { get { return m_playerData.TreasureUseSlot2; } }
	public byte TreasureUseSlot3 { get { return m_playerData.TreasureUseSlot3; } }
	//角色
	public ushort LastUseCharacter { get { return m_playerData.LastUseCharacter; } }
	//存取。
	public Character GetCharacter(ushort characterId) {
		return m_playerData.GetCharacter (characterId);
	}
	public Skateboard GetSkateboard(ushort skateboardId) {
		return m_playerData.GetSkateboard (skateboardId);
	}
	public Treasure GetTreasure(ushort treasureId) {
		return m_playerData.GetTreasure (treasureId);
	}
	public bool HasCharacter(ushort id) {
		return m_playerData.GetCharacter (id) != null;
	}
	public bool HasSkateboard(ushort id) {
		return m_playerData.GetSkateboard (id) != null;
	}
	public bool HasTreasure(ushort id) {
		return m_playerData.GetTreasure (id) != null;
	}
	//神使
	public Character CurrentCharacter {
		get { return m_playerData.CurrentSelectCharacter; }
	}
	//板子
	public Skateboard CurrentSkateboard {
		get { return m_playerData.CurrentSelectSkateboard; }
	}
	//接力
	public Character CurrentRelayCharacter {
		get { return m_playerData.CurrentRelayCharacter; }
	}
	
	public Treasure GetCurrentEquipedTreasure(int index) { return m_playerData.GetEquipedTreasure (index); }
	
	/// <summary>
	/// Always three entries, for slots 0 to 2; an empty slot's entry is whatever GetEquipedTreasure
	/// returns for it.
	/// </summary>
	public Treasure[] GetCurrentEquipedTreasures() {
		return new Treasure[] { GetCurrentEquipedTreasure (0),
			GetCurrentEquipedTreasure (1), GetCurrentEquipedTreasure (2) };
	}
	
	public ushort[] GetCurrentEquipedTreasureIDs() {
		return new ushort[] { m_playerData.GetEquipedTreasureID (0),
			m_playerData.GetEquipedTreasureID (1), m_playerData.GetEquipedTreasureID (2) };
	}
	
	public void SetEquipedTreasure(int slotIndex, ushort treasureID) {
		m_playerData.SetEquipedTreasure (slotIndex, treasureID);
	}

	public int FriendCount { get{ return m_playerData.FriendCount; } }
	public int CharacterCount { get{ return m_playerData.CharacterCount; } }
	public int SkateboardCount { get{ return m_playerData.SkateboardCount; }}
	public int TreasureCount { get{ return m_playerData.TreasureCount; } }
	public int FullCharacterCount { get{ return m_playerData.FullCharacterCount; } }
	public int FullSkateboardCount { get{ return m_playerData.FullSkateboardCount; }}
	public int FullTreasureCount { get{ return m_playerData.FullTreasureCount; } }
	public int ADRewardCount { get { return m_playerData.ADRewardCount; } }
	
	public object GetPlayerDataValue(string key) { return m_playerData.GetValue (key); }
	public void WatchingValue(string key, Action<object> callBack) { m_playerData.WatchingValue (key, callBack); }
	public void StopWatchingValue(string key, Action<object> callBack) { m_playerData.StopWatchingValue (key, callBack); }

	public void InitRankData(Dictionary<string, object> friendScore) {
		m_playerData.InitRankData (friendScore);
	}

	public void UpdateMyRank() {
		m_playerData.UpdateMyRank();
	}

	/// <summary>
	/// When not logged in to Facebook, returns a single self entry labeled "YOU" built from the
	/// local GUID, score and last character; otherwise returns PlayerData's ranking list.
	/// </summary>
	public List<RankData> GetRankData() {
		if (!FB.IsLoggedIn) {
			var data = new RankData(m_playerData.GUID, "YOU", m_playerData.Score, "self", string.Empty, m_playerData.LastUseCharacter, true);
			return new List<RankData>() { data };
		} else
			return m_playerData.RankDataList;
	}

	public PlayerData.RankCompareStruct CheckPlayerRank(uint newScore) {
		return m_playerData.CheckPlayerRank (newScore);
	}
	
	public bool GotDailyReward { get{ return m_GotDailyReward; } }
	
	
	
	public void InitDailyReward(bool hassent) {
		m_GotDailyReward = hassent;
	}

	public void InitServerLoginTime(DateTime logintime) {
		m_ServerLoginTime = logintime;
	}

	public void InitClientLoginTime(DateTime logintime) {
		m_ClientLoginTime = logintime;
	}
	
	public void SetAPRestoreTime(DateTime fulltime) {
		m_playerData.APFullTime = fulltime;
	}

	/// <summary>
	/// Unowned IDs are ignored; the choice is stored in PlayerPrefs "character" and then applied to
	/// PlayerData.
	/// </summary>
	public void SelectCharacter(ushort characterId) {
		if (!HasCharacter (characterId)) return;
		PlayerPrefs.SetString ("character", characterId.ToString());
		m_playerData.SelectCharacter (characterId);
	}

	/// <summary>
	/// Unlike the other two selectors, this one does not check ownership, and it redraws the relay
	/// selection UI.
	/// </summary>
	public void SelectRelayCharacter(ushort characterId) {
		PlayerPrefs.SetString ("relaycharacter", characterId.ToString());
		m_playerData.SelectRelayCharacter (characterId);
		UnitySingleton<UIManager>.Instance.ReflashUI (UIType.RelaySelectUI);
	}

	public void SelectSkateboard(ushort skateboardId) {
		if (!HasSkateboard (skateboardId)) return;
		PlayerPrefs.SetString ("skateboard", skateboardId.ToString());
		m_playerData.SelectSkateboard (skateboardId);
	}
	
	
	/// <summary> index : 0 速度提升 1 得分加倍 2 生命增加 3 緩速氣球 4開局氣球 5緩速時間增加 </summary>
	public int GetItemAmount(int index) { return m_playerData.GetItemAmount (index); }


	/// <summary>
	/// Rechecks the saved choices for items 0 to 4 against current gold. A chosen item with no
	/// stock must be bought, and lower indexes claim gold first. Example with 150 gold and two
	/// chosen, unowned items at 100 each: item 0 keeps its bit (total 100), while item 1 would need
	/// 200, so its bit is cleared.
	/// </summary>
	public void CheckItemUsingSetting() {
		var itemUsing = PlayerPrefs.GetInt ("itemusing", 0);
		bool isUsing;
		uint totalCost = 0;
		for (int i = 0; i < 5; i++) {
			isUsing = (1 << i & itemUsing) > 0;
			if (isUsing && m_playerData.GetItemAmount (i) == 0) {
				if (m_playerData.GoldCoin >= totalCost + GameConfig.ItemPrice [i]) {
					totalCost += GameConfig.ItemPrice [i];
				}else {
					itemUsing = ~(1 << i) & itemUsing;
				}
			}
		}
		PlayerPrefs.SetInt ("itemusing", itemUsing);
	}

	public bool GetItemUsing(int index) {
		// Index 5 has no bit in the mask and counts as in use whenever its stock is above zero;
		// indexes outside 0 to 5 return false.
		if (index < 0 || index >= 6) return false;
		if (index == 5)
			return GetItemAmount (index) > 0;
		var itemUsing = PlayerPrefs.GetInt ("itemusing", 0);
		return (1 << index & itemUsing) > 0;
	}
	
	public bool SetItemUsing(int index, bool use) {
		// Only items 0 to 4 can be toggled. Turning one on needs stock, or enough money for the
		// current total cost plus this item's price. The return value reports whether the bit
		// ended up set, so a refused request returns false.
		if (index < 0 || index >= 5) return false;
		var itemUsing = PlayerPrefs.GetInt ("itemusing", 0);

		if (use) {
			// GetTotalItemCost reads the mask before this bit is written, so this item's price is
			// not counted twice.
			if ((1 << index & itemUsing) == 0)
				if (GetItemAmount (index) != 0 || Money >= GetTotalItemCost () + GameConfig.ItemPrice [index])
					itemUsing = (1 << index) | itemUsing;
		} else {
			itemUsing = ~(1 << index) & itemUsing;
		}
		PlayerPrefs.SetInt ("itemusing", itemUsing);
		return GetItemUsing (index);
	}
	
	/// <summary>
	/// Adds the prices of the chosen items 0 to 4 that have no stock and would be bought at run
	/// start.
	/// </summary>
	public uint GetTotalItemCost() {
		uint cost = 0;
		for (int i = 0; i < 5; ++i) {
			if (GetItemUsing (i)  && GetItemAmount (i) == 0)
				cost += GameConfig.ItemPrice [i];
		}
		return cost;
	}

	public bool IsFileVersionChecked { get; private set; }

	public bool IsBillingSupported { get; private set; }
	
	/// <summary>
	/// Null counts as locked and owned as unlocked. Otherwise the player's value is compared with
	/// the character's threshold, and an unhandled condition type counts as locked. The unboxing
	/// casts require GetPlayerDataValue to hold exactly uint for Score and byte for the level
	/// fields, or they throw.
	/// </summary>
	public bool IsLockedCharacter(Character character) {
		if (character == null) return true;
		bool hasCharacter = UnitySingleton<GameManager>.Instance.HasCharacter (character.ID);
		if (hasCharacter) return false;

		uint conditionsValue = character.HumanConditionsValue;
		switch (character.HumanCondition) {
		case HumanConditionType.None:
			return false;
		case HumanConditionType.Score:
			return (uint)GetPlayerDataValue ("Score") < conditionsValue;
		case HumanConditionType.FriendNum:
			return FriendCount < conditionsValue;
		case HumanConditionType.Level:
			return (byte)GetPlayerDataValue ("Level") < conditionsValue;
		case HumanConditionType.HpLv:
			return (byte)GetPlayerDataValue ("HpBonusLevel") < conditionsValue;
		case HumanConditionType.BallonLv:
			return (byte)GetPlayerDataValue ("BallonBonusLevel") < conditionsValue;
		case HumanConditionType.CoinLv:
			return (byte)GetPlayerDataValue ("CoinBonusLevel") < conditionsValue;
		case HumanConditionType.CharacterNum:
			return CharacterCount < conditionsValue;
		case HumanConditionType.SkateboardNum:
			return SkateboardCount < conditionsValue;
		case HumanConditionType.TreasureNum:
			return TreasureCount < conditionsValue;
		case HumanConditionType.FullCharacterNum:
			return FullCharacterCount < conditionsValue;
		case HumanConditionType.FullSkateboardNum:
			return FullSkateboardCount < conditionsValue;
		case HumanConditionType.FullTreasureNum:
			return FullTreasureCount < conditionsValue;
		}
		return true;
	}
	
	
	public void IniActivityMail() {
		// The previous login time is read from its binary form and then replaced with the current
		// UTC time. With no earlier entry it stays DateTime.MinValue, so every listed activity
		// that has not ended qualifies below.
		var timeStr = PlayerPrefs.GetString ("logintime", "0");
		DateTime lastLoginTime = DateTime.MinValue;
		if (PlayerPrefs.HasKey ("logintime"))
			lastLoginTime = DateTime.FromBinary (Convert.ToInt64 (timeStr));
		PlayerPrefs.SetString ("logintime", DateTime.UtcNow.ToBinary().ToString());
		var storeDic = new Dictionary<ushort, bool> ();
		var activityDic = PlayerPrefs.GetString ("activitymail", string.Empty);
		Dictionary<string, object> resultDic = null;
		if (!string.IsNullOrEmpty (activityDic)) {
			// 處理從存檔取回的activityDic
			resultDic = Json.Deserialize (activityDic) as Dictionary<string, object>;
		}

		ushort activityIDUShort;
		if (resultDic != null) {
			// convert activityDic to storeDic
			foreach (var kv in resultDic) {
				// Keys that do not parse as ushort are skipped; each value must unbox as bool or
				// the cast throws.
				if (UInt16.TryParse (kv.Key, out activityIDUShort))
					if (!storeDic.ContainsKey (activityIDUShort))
						storeDic.Add (activityIDUShort, (bool)kv.Value);
			}
		}

		// Saved mails come back with their saved unread flag, but only while their activity window
		// includes the current time.
		foreach (var kv in storeDic) {
			var activityData = new ActivityData (kv.Key);
			if (DateTime.UtcNow >= activityData.StartTimeUTC && DateTime.UtcNow <= activityData.EndTimeUTC) {
				var mailData = new MailData();
				mailData.MailType = MailData.MailTypes.News;
				mailData.dataID = kv.Key;
				mailData.NewMail = kv.Value;
				NewsMail.Add(mailData);
			}
		}

		// Activities 1, 3 and 5 without a saved entry are added as unread when they started at or
		// after the last login and have not ended. NewsMail is only appended to, so a second call
		// adds duplicates.
		foreach (var activityID in new ushort[] { 1, 3, 5 }) {
			if (storeDic.ContainsKey (activityID)) continue;
			var activityData = new ActivityData (activityID);
			if (activityData.StartTimeUTC >= lastLoginTime && DateTime.UtcNow <= activityData.EndTimeUTC) {
				var mailData = new MailData();
				mailData.MailType = MailData.MailTypes.News;
				mailData.dataID = activityID;
				mailData.NewMail = true;
				NewsMail.Add(mailData);
			}
		}
	}

	/// <summary>
	/// 监听游戏是否暂停。
	/// </summary>
	/// <param name="action">Action.</param>
	public void WatchGameIsPause(Action<bool> action) {
		// Removing first keeps the same delegate from being subscribed twice.
		onPauseCallBack -= action;
		onPauseCallBack += action;
	}
	
	/// <summary>
	/// 停止监听游戏是否暂停。
	/// </summary>
	/// <param name="action">Action.</param>
	public void StopWatchGameIsPause(Action<bool> action) {
		onPauseCallBack -= action;
	}

	public void PauseGame(bool isPause) {
		gameIsPause = isPause;
		// A timeScale of 0 freezes time-scaled updates and physics until PauseGame(false) restores
		// 1.
		Time.timeScale = (gameIsPause == true) ? 0 : 1;
		if (onPauseCallBack != null)
			onPauseCallBack (isPause);
	}
	
	private void LeaveGameConfirm() {
		if (MainLevelControl) {
			MainLevelControl.LeaveStage (0);
		}
	}
	
	private void QuitGameConfirm() {
		Application.Quit ();
	}

	public ushort GetOrderStoreItemID( int SkillCategory ){
		// Only categories 0 to 3 are stored; any other category reads as 0 and is ignored on
		// write.
		if (SkillCategory >= 0 && SkillCategory <= 3) {
			return m_playerData.OrderStoreItems[SkillCategory];
		}
		return 0;
	}
	
	public void SetOrderStoreItemID( int SkillCategory , ushort storeID){
		if (SkillCategory >= 0 && SkillCategory <= 3) {
			m_playerData.OrderStoreItems[SkillCategory] = storeID;
		}
	}
	
	public void ShowUserInfo() {
		UnitySingleton<UIManager>.Instance.ShowUserInfo (m_playerData.GetUserInfo ());
	}
	
	public void ShowUserInfo(string GUID) {
		// The player's own GUID is shown from local data; any other GUID is fetched from the
		// server.
		if (GUID == m_playerData.GUID) {
			UnitySingleton<UIManager>.Instance.ShowUserInfo (m_playerData.GetUserInfo ());
		} else {
			UnitySingleton<ServerRequest>.Instance.RequestUserInfo (GUID);
		}
	}
	
	public void RefreshPlayerData() {
		// Guarded because this can be called before Start has created the player data.
		if (m_playerData != null) {
			m_playerData.RefreshData();
		}
	}
	
	public void UpdateGameCompleteCount() {
		// The count resets to 0 only when no ad reward has been claimed and at least 3 runs have
		// been completed.
		if (m_playerData.ADRewardCount == 0 && GameCompleteCount >= 3) {
			GameCompleteCount = 0;
		}
	}

	public void CheckAndShowAD() {
		ushort rewardLimitConstID = 7;
		ushort adSkipFirstConstID = 9;
		ushort adShowPeriodConstID = 10;
		int rewardLimit = DataTableManager.GetConstantValue (rewardLimitConstID);
		if (ADPublisher.IsReady && m_playerData.ADRewardCount < rewardLimit) {
			// Both the skip and the period are floored at 1, which also keeps the modulo from
			// dividing by zero.
			int[] skipAndPeriod = new int[] { Mathf.Max(1, DataTableManager.GetConstantValue(adSkipFirstConstID)), 
				Mathf.Max(1, DataTableManager.GetConstantValue(adShowPeriodConstID)) };
			// Shows the ad when the count minus the skip is a multiple of the period. Example with
			// skip 2 and period 3: counts 2, 5 and 8 show it. Count 1 gives -1 % 3 = -1 in C#, so
			// no ad.
			if ((GameCompleteCount - skipAndPeriod[0]) % skipAndPeriod[1] == 0) {
				UnitySingleton<UIManager>.Instance.ShowUI (UIType.AdvertiseUI);
			}
		}
	}

	public void ShowRewardAD() {
		ADPublisher.ShowRewardedAD (RewardADFinished);
	}

	/// <summary>
	/// The server reward is requested only when the ad played to the end.
	/// </summary>
	private void RewardADFinished(bool isFinished) {
		if (isFinished) {
			UnitySingleton<ServerRequest>.Instance.ADFinishedReward();
		}
	}

	private LinkData linkUrls;
	//播放完关卡之后是否出現廣告厚量。
	private bool checkADAfterLevelLoaded = false;
	/// <summary>
	/// Listeners registered by WatchGameIsPause, called by PauseGame with the new state.
	/// </summary>
	private Action<bool> onPauseCallBack;
	private bool m_GotDailyReward = false;
	public bool IsFileUpdateFinished;
}
