/*
 * Runs one multiplayer run level. The Start coroutine loads ability and level tables, waits for
 * the local player, builds camera-attached helpers (countdown, flag, floor collider, speed lines,
 * big-character root) and an effect pool, then shows the level UI. Update waits for the shared
 * network start time before calling StartGame, watches for a start-boost key press and runs an
 * optional per-frame delegate, while LateUpdate on the master client trims level pieces behind the
 * slowest player. Pickups reported to GainObject and GainOrb feed coins, orb counts and a queue of
 * big character attacks that the big character's animation events use up. Projectile hits turn
 * into damage against the current enemy, and LeaveStage writes score, coins and experience to
 * PlayerPrefs before a delayed scene change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SpeedRunning.Config;
using SpeedRunning.Formula;
using LinqExtensions;

public class LevelControl : MonoBehaviour 
{
	/// <summary>
	/// Pickup kinds handled by GainObject. Coin is 0 and the rest follow in order. Balloons only
	/// act while an enemy exists, and Score changes nothing.
	/// </summary>
	public enum CollectionTypes : int
	{
		Coin = 0,
		Coin_Special,
		Balloon,
		Balloon_Medium,
		Balloon_Large,
		SkillDurationExtend,
		Score,
	}
    /// <summary>
    /// Static, so it is shared by every LevelControl and outlives a single level.
    /// OnProjectileFinished removes finished carriers from it.
    /// </summary>
    public static System.Collections.Generic.List<SkillCarrier> AllSkillCarriers = new List<SkillCarrier>();

	public GameObject Player;
	public PlayerControl MainPlayerControl;
    /// <summary>
    /// Built in IniMainPlayerControlAttribute. IniRelayCharacter hands this same object to the
    /// relay character, so buffs added here carry over to the new runner.
    /// </summary>
    private PlayerAttribute mainAttribute;
	bool finished = false;
	
	uint collectedCoins = 0;
	/// <summary>
	/// Every write, including the += in GainObject and BuffEffectTriggered, notifies the coin
	/// observer with the new total.
	/// </summary>
	public uint CollectedCoins { 
		get { return collectedCoins; }
		set {
			collectedCoins = value;
			if(null != coinChangeCallBack) {
				coinChangeCallBack(collectedCoins);
			}
		}
	}
	System.Action<object> coinChangeCallBack;
	public float GainedExp = 0;
	
	System.Action<object> energyChangeCallBack;
	/// <summary>
	/// Both energy values read 0 until Start assigns MainPlayerControl, so IsAlive is false before
	/// then.
	/// </summary>
	public float MaxEnergy { get { return (MainPlayerControl == null ? 0 : MainPlayerControl.MaxHP); } }
	public float CurrentEnergy { get { return (MainPlayerControl == null ? 0 : MainPlayerControl.HP);  } }
	public bool IsAlive { get { return CurrentEnergy > 0; } }
	
	public bool IsFinished { get { return finished; } }
	System.Action<object> scoreChangeCallBack;
	uint currentScore = 0;
	public uint CurrentScore { get { return currentScore; } }
	int playerRank = 0;
	public int PlayerRank { get { return playerRank; } }
	double reachGoalTime = 0;
	/// <summary>
	/// These placeholders are replaced in Start by table lookups keyed on the GameManager bonus
	/// levels and player level.
	/// </summary>
	AbilityData abilityHP = new AbilityData();
    AbilityData abilityBalloon = new AbilityData();
    AbilityData abilityCoin = new AbilityData();
    LVData currentLVData = new LVData();
    V2ExpCalculator expCalculator = new V2ExpCalculator();
    ExpLimitCalculator expLimitCalculator = new ExpLimitCalculator();
	UIManager _uiManager;
	
	private Vector3 bigEffectEndLoaclPos = Vector3.zero;
	/// <summary>
	/// Holds one element id (1 to 3) per special orb picked up. AnimationClipTag dequeues one per
	/// "hit" event and peeks at the next on "end" to chain attacks.
	/// </summary>
	Queue<int> bigEffectQueue = new Queue<int>();
	
	System.Action<object> levelProgressCallBack;
	float _levelProgress;
	/// <summary>
	/// Update writes 0 here every frame before updateFunction runs, so the progress observer is
	/// called each frame.
	/// </summary>
	public float LevelProgress { 
		get { return _levelProgress; }
		set {
			_levelProgress = value;
			if(null != levelProgressCallBack) {
				levelProgressCallBack(_levelProgress);
			}
		}
	}
	
	CameraControl m_LevelCamera;
	public CameraControl LevelCamera { get { return m_LevelCamera; } }
	
	/// <summary>
	/// Extra per-frame work run by Update. WaitingRelay removes itself once its countdown runs out,
	/// and UseRelay removes it early.
	/// </summary>
	System.Action updateFunction;
	
	[SerializeField]
	float waitingRelayDuration = 1.5f;
	/// <summary>
	/// One-shot flags set by UseBoost and UseRelay. LeaveStage stores them in PlayerPrefs.
	/// </summary>
	bool useBoost = false;
	bool useRelay = false;
	
	GameObject m_Enemy;
	public GameObject Enemy { get { return m_Enemy; } protected set { m_Enemy = value; } }
	System.Action<object> enemyChangeCallBack;
	public NPC npc { get; protected set; }
	NPCControl EnemyControl;
	int EnemyCounter = 0;
	int backGroundChangeCounter = 0;
	List<MobDebut> EnemyList;
	float SpawnTime;
	public float SpawnDelay = 0.1f;
	/// <summary>
	/// comboBonus is comboCounter times 0.001 and is added as a fraction of attack in damage. For
	/// example, a combo of 50 gives 0.05, so 5% extra.
	/// </summary>
	int comboCounter;
	float comboBonus;

	/// <summary>
	/// The countdown position is local to the main camera, 10 units in front of it. The flag
	/// position is in world space.
	/// </summary>
	Vector3 countDownGoPosition = new Vector3(0, 0, 10);
	Vector3 flagPosition = new Vector3(3, 0, 10);

	public GameObjectPool EffectPool { get; protected set; }
	/// <summary>
	/// Counts only non-special orbs. CalculateFinalScore adds 3 points for each.
	/// </summary>
	int orbCounter = 0;
	/// <summary>
	/// Per-element orb counts kept on the player. GainOrb fills index 0 for fire, 1 for wind and 2
	/// for water. The value is null when there is no player.
	/// </summary>
	public int[] GainOrbCounts {
		get {
			if(MainPlayerControl) {
				return MainPlayerControl.GainOrbCounts;
			}else {
				return null;
			}
		}
	}
	public int GainCoinCount {
		get {
			if(MainPlayerControl) {
				return MainPlayerControl.GainCoinCount;
			}else {
				return 0;
			}
		}
	}
	
	float lastDistance = 0;
	
	/// <summary>
	/// Maps a player's color index to the rank they finished with. Only the first report per color
	/// is kept, and GetCurrentRank returns it unchanged.
	/// </summary>
	private Dictionary<int, int> _goalResult = new Dictionary<int, int>();
	
	
	GameObject Mask;
	
	GameObject bigCharaRoot;
	GameObject bigCharaGO;
	Animator bigCharaAnim;
	GameObject InfinityFloor;
	
	GameObject SkillEffectBackground;
	GameObject HighSpeedEffect;
	GameObject CountDownTimeGo;
	
	public GameObject UFO_Flag;

	/// <summary>
	/// Keyed by NetworkPlayerId. The camera objects destroy themselves after 3 seconds, which
	/// leaves null entries that removeNullMiniCameras purges.
	/// </summary>
	Dictionary<int, GameObject> miniCamerasRight = new Dictionary<int, GameObject>();
	Dictionary<int, GameObject> miniCamerasLeft = new Dictionary<int, GameObject>();
	int miniCameraNumber = 3; //表示總共幾個小畫面，可以開出來，目前為3，也就是除了自己以外的3位玩家
	/// <summary>
	/// Viewport origins for notification cameras on each side. SetMiniCamera picks the slot from
	/// the dictionary count minus one.
	/// </summary>
	Vector2[] miniCameraPositionRight = {
		new Vector2(0.89f, 0.71f),
		new Vector2(0.89f, 0.54f),
		new Vector2(0.78f, 0.63f)
	};
	Vector2[] miniCameraPositionLeft = {
		new Vector2(0.01f, 0.71f),
		new Vector2(0.01f, 0.53f),
		new Vector2(0.12f, 0.62f)
	};
	/// <summary>
	/// A one-element buffer, so LinecastNonAlloc reports at most the first hit without allocating.
	/// </summary>
	private RaycastHit2D[] hit = new RaycastHit2D[1];
	private int enemyMask = 4096;
	
	/// <summary>
	/// Flips to true once, in Update, after StartGame has run.
	/// </summary>
	bool gameStarted = false;
	float StartRunningTime = 0;
	
	float totalDamage = 0;
	/// <summary>
	/// Row ids in the Constant table. Row 5 gives the start-boost skill id, and row 6 gives the
	/// allowed timing window in tenths of a second.
	/// </summary>
	const ushort CONSTID_STARTBOOST = 5;
	const ushort CONSTID_ALLOWABLETIME = 6;
	ushort startBoostSkillID = 0;
	float startBoostAllowTime = 0;
	/// <summary>
	/// The Time.time before which key presses are ignored for the start boost. After a successful
	/// immediate boost it is set to infinity.
	/// </summary>
	float startBoostBlockInput = 0;
	bool triggerStartBoost = false;
	Destroyer SceneDestroyer;
	bool isSlidePressed;
	
	/// <summary>
	/// Coroutine entry point. The setup needs the local player, so most of it waits until
	/// MultiplayerManager reports MyPlayer.
	/// </summary>
	IEnumerator Start()
	{
		// When connected or offline, all clients start at the same network start time.
		if(MultiplayerManager.Instance.IsConnected || MultiplayerManager.Instance.OfflineMode) {
			StartRunningTime = MultiplayerManager.Instance.StartTime;
		}

		// The tutorial first pushes the start 30 seconds out. The model-loading loop below then
		// keeps it 1 second ahead.
		if (UnitySingleton<TutorialManager>.Instance.IsInTutorial)
		{
			StartRunningTime = MultiplayerManager.Time + 30;
		}
		
		finished = false;
        abilityHP = DataTableManager.GetData(EnumDataTables.Ability, GameConfig.GetHPAbilityID(UnitySingleton<GameManager>.Instance.HpBonusLevel)) as AbilityData;
        abilityBalloon = DataTableManager.GetData(EnumDataTables.Ability, GameConfig.GetScoreAbilityID(UnitySingleton<GameManager>.Instance.BallonBonusLevel)) as AbilityData;
        abilityCoin = DataTableManager.GetData(EnumDataTables.Ability, GameConfig.GetMoneyAbilityID(UnitySingleton<GameManager>.Instance.CoinBonusLevel)) as AbilityData;
        currentLVData = DataTableManager.GetData(EnumDataTables.LV, UnitySingleton<GameManager>.Instance.Level) as LVData;

		// Polls once per frame. Everything after this uses MainPlayerControl.
		while(!MultiplayerManager.Instance.MyPlayer) {
			yield return null;
		}
		
		MainPlayerControl = MultiplayerManager.Instance.MyPlayer;
		if(UnitySingleton<TutorialManager>.Instance.IsInTutorial) {
			while(!MainPlayerControl.IsModelLoaded) {
				StartRunningTime = MultiplayerManager.Time + 1;
				yield return null;
			}
			// Setting the start to 0 lets Update's start check pass right away once the model has
			// loaded.
			StartRunningTime = 0;
			MainPlayerControl.SetToPlayMode();
		}
		Player = MainPlayerControl.gameObject;
		// Must follow the MainPlayerControl assignment, because it writes that player's attribute
		// and HP.
		IniMainPlayerControlAttribute();

        m_LevelCamera = Camera.main.GetComponent<CameraControl>();
        m_LevelCamera.Target = Player.transform;

		// The 3-2-1 prefab hangs under the camera and stays hidden until Update shows it in the
		// last 3 seconds.
		CountDownTimeGo = Instantiate(ResourceCenter.Load("Prefabs/SpeedRunning2_new/321GO")) as GameObject;
		if (CountDownTimeGo) {
			CountDownTimeGo.SetActive(false);
			CountDownTimeGo.transform.parent = Camera.main.transform;
			CountDownTimeGo.transform.localPosition = countDownGoPosition;
            
		}
		
		// Outside the tutorial, the flag is placed at the start with its animation stopped.
		// PlayUFOFlagAnim starts it when the race begins.
		if(!UnitySingleton<TutorialManager>.Instance.IsInTutorial) {
			UFO_Flag = Instantiate(ResourceCenter.Load("Prefabs/SpeedRunning2_new/UFO_Flag")) as GameObject;
			if(UFO_Flag) {
				UFO_Flag.transform.position = flagPosition;
				UFOFlagControl flagAnimControl = UFO_Flag.GetComponent<UFOFlagControl>();
				flagAnimControl.StopAnim();
			}
		}
		
		SpawnTime = Time.time + SpawnDelay;
		// Keeps only rows that really are MobDebut and skips any other object types in that table.
		EnemyList = new List<MobDebut>();
		foreach (object data in DataTableManager.GetAllDataOfOneType(EnumDataTables.MobDebut))
        {
            if (data is MobDebut)
            {
                EnemyList.Add(data as MobDebut);
            }
        }
		
		// The pool builds missing instances through LoadEffect, keyed by effect name. It must
		// exist before any hit effect or skill background is requested.
		EffectPool = gameObject.AddComponent<GameObjectPool>();
		EffectPool.GameObjectLoadAction = LoadEffect;
		EffectPool.DestroyPoolWhenClear = true;
		
		// End point for big attack effects. The screen's bottom-right at depth 10 is converted to
		// world space, moved 3 units right (off screen) and converted back to camera-local space.
		// Y is then forced to the big character root's height.
		bigEffectEndLoaclPos = Camera.main.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 10))+ Vector3.right*3);
		bigEffectEndLoaclPos.y = -0.22f;
		// Parent for the big character, fixed 6.7 units left of camera center so it moves with the
		// view.
		bigCharaRoot = new GameObject("bigCharaRoot");
		bigCharaRoot.transform.parent = Camera.main.transform;
		bigCharaRoot.transform.localPosition = new Vector3(-6.7f, -0.22f,10);
		bigCharaRoot.transform.localScale = Vector3.one;

		// A 10 by 1 box on the floor layer, 3.15 units below the camera. It starts inactive.
		InfinityFloor = new GameObject("InfinityFloor");
		BoxCollider2D bc2d = InfinityFloor.AddComponent<BoxCollider2D>();
		bc2d.size = new Vector2(10, 1);
		InfinityFloor.transform.parent = m_LevelCamera.transform;
		InfinityFloor.transform.localPosition = new Vector3(0, -3.15f, 0);
		InfinityFloor.layer = LayerConst.FLOOR_LAYER;
		InfinityFloor.SetActive(false);

		// Speed-line effect hung one unit in front of the camera. ShowHighSpeedEffect toggles it.
		HighSpeedEffect = ResourceCenter.Load(string.Format("Prefabs/Effect/{0}", "speedline")) as GameObject;
		if(HighSpeedEffect) {
			HighSpeedEffect = Instantiate(HighSpeedEffect) as GameObject;
			HighSpeedEffect.transform.parent = m_LevelCamera.transform;
			HighSpeedEffect.transform.localPosition = Vector3.forward;
			HighSpeedEffect.SetActive(false);
		}
		// OnDestroy removes this subscription again.
		GameManager.Instance.WatchGameIsPause(GameIsPause);
		
		// Applies purchased store items, so it needs MainPlayerControl set above.
		SetExtraItemEffect();

		startBoostSkillID = (ushort)(DataTableManager.GetData(EnumDataTables.Constant, CONSTID_STARTBOOST) as ConstantData).Numerical;
		// The table value is in tenths. For example, a stored 5 becomes a 0.5-second window on
		// each side of the start time.
		startBoostAllowTime = (DataTableManager.GetData(EnumDataTables.Constant, CONSTID_ALLOWABLETIME) as ConstantData).Numerical * 0.1f;
		startBoostBlockInput = 0;
		PreLoadAllSkillObject();

		// LeaveStage reads these calculators for the experience reward.
		expCalculator.CurrentLevel = UnitySingleton<GameManager>.Instance.Level;
		expLimitCalculator.CurrentLevel = UnitySingleton<GameManager>.Instance.Level;

		// LateUpdate repositions this object to sweep up objects behind the slowest player.
		SceneDestroyer = FindObjectOfType<Destroyer>();

        _uiManager = UnitySingleton<UIManager>.Instance;
		_uiManager.HideUI(UIType.UserInfoUI);
		_uiManager.SwapToLevelUI();
		// Delay two frames for level ui initialization.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		_uiManager.ShowUI(UIType.MultiPlayerLevelUI);
		// A random box may already have been granted by SetExtraItemEffect, so its icon is shown
		// at once.
		if (MainPlayerControl.RandomBoxSkill != null) 
		{
			MultiPlayerLevelUIControl.SetRandomBoxSkillIcon(MainPlayerControl.RandomBoxSkill.SkillIcon);
		}
		else 
		{
			MultiPlayerLevelUIControl.SetRandomBoxSkillIcon(string.Empty);
		}
	}
	
	/// <summary>
	/// Called once from Update when network time reaches StartRunningTime. Every network player
	/// gets infinite revive and starts running, but only players owned here get the death callback.
	/// </summary>
	public void StartGame() {
		Debug.Log("MultiplayerManager.NetworkPlayers");
		foreach(PlayerControl pc in MultiplayerManager.NetworkPlayers) {
			pc.SetInfiniteRevive();
			pc.StartRunning();
			if(pc.IsMine) {
				pc.RegisterDeadCallBack(PlayerDead);
			}
		}

		
		Debug.Log("BackgroundManager.Instance");
		BackgroundManager.Instance.StartScroll();

		Debug.Log("MainPlayerControl");
		// A well-timed press before the start set triggerStartBoost. The boost skill fires here
		// unless the extra item skill already is that skill.
		if(triggerStartBoost) {
			if(MainPlayerControl.ExtraItemSkill == null || MainPlayerControl.ExtraItemSkill.ID != startBoostSkillID) {
				MainPlayerControl.UseSkill(startBoostSkillID);
			}
		}
		MainPlayerControl.UseExtraItemSkill();
		MainPlayerControl.MainSkillMeterIsShow = true;
		
		Debug.Log("TutorialManager.Instance");
		// In the tutorial the main player is set up and started directly as well.
		if(UnitySingleton<TutorialManager>.Instance.IsInTutorial) {
			MainPlayerControl.SetInfiniteRevive();
			MainPlayerControl.StartRunning();
			MainPlayerControl.RegisterDeadCallBack(PlayerDead);
		}
	}
	
	/// <summary>
	/// Builds the local runner's stats from the current character, skateboard and equipped
	/// treasures. Item slots 0 to 2 each add a permanent buff when in use, and the HP ability and
	/// level HP rate are always added. The attribute is assigned before HP is set to MaxHP, so full
	/// health includes every buff.
	/// </summary>
	void IniMainPlayerControlAttribute()
	{
		mainAttribute = new PlayerAttribute(GameManager.Instance.CurrentCharacter, GameManager.Instance.CurrentSkateboard, GameManager.Instance.GetCurrentEquipedTreasures());
		if(GameManager.Instance.GetItemUsing(0)) {
			mainAttribute.AddBuff(new BuffEffect(
				null, 
				BuffEffectTypes.AttributeBonus,
				false, 
				1,  // ActionRate
				GameSetting.HPBonusItemValue,   // Value
				LastingTypes.Forever,   // EndType
			    0));
		}
		if(GameManager.Instance.GetItemUsing(1)) {
			mainAttribute.AddBuff(new BuffEffect(
				null, 
				BuffEffectTypes.CoinBonus,
				false, 
				2,  // ActionRate
				GameSetting.TimeBonusItemValue,   // Value
				LastingTypes.Forever,   // EndType
				0));
		}
		if(GameManager.Instance.GetItemUsing(2)) {
			mainAttribute.AddBuff(new BuffEffect(
				null, 
				BuffEffectTypes.EXPBonus,
				false, 
				2,  // ActionRate
				GameSetting.EXPBonusItemValue,   // Value
				LastingTypes.Forever,   // EndType
				0));
		}
		mainAttribute.AddBuff(new BuffEffect(
				null, 
				BuffEffectTypes.AttributeBonus,
				false, 
				1,  // ActionRate
				abilityHP.AbilityValue01,   // Value
				LastingTypes.Forever,   // EndType
				0));
		mainAttribute.AddBuff(new BuffEffect(
				null, 
				BuffEffectTypes.MaxHPIncreaseRate,
				false, 
				currentLVData.PlayerLvHp,  // ActionRate
				0,   // Value
				LastingTypes.Forever,   // EndType
				0));
		
		MainPlayerControl.Attribute = mainAttribute;
		MainPlayerControl.HP = MainPlayerControl.MaxHP;
		
		MainPlayerControl.RegisterDeadCallBack(PlayerDead);
		MainPlayerControl.RegisterDamageCallBack(PlayerDamaged);
	}
	
	void SetExtraItemEffect()
	{
		// Store order slots 1 to 3. A non-zero id is looked up and applied once, then the slot is
		// cleared to 0 whatever its category.
		for(int i = 1; i <= 3; i++) {
			if(GameManager.Instance.GetOrderStoreItemID(i) != 0)
			{
				StoreData storeData = DataTableManager.GetData(EnumDataTables.Store, GameManager.Instance.GetOrderStoreItemID(i)) as StoreData;
                switch (storeData.SkillCategory)
				{
				// Category 1 grants a random box, using the item's random skill id as the box id.
				// Category 2 stores an extra item skill, which StartGame fires. Category 3 uses
				// the skill immediately.
				case 1:
					GainRandomBox(MainPlayerControl.NetworkPlayerId, (int)storeData.RandomSkill_ID);
					break;
				case 2:
					MainPlayerControl.SetExtraItemSkill(storeData.StoreSkill);
					break;
				case 3:
					MainPlayerControl.UseSkill(storeData.StoreSkill);
					break;
				}
				
				GameManager.Instance.SetOrderStoreItemID(i, 0);
			}
		}
	}

	public void PlayUFOFlagAnim()
	{
		// The flag is not created in the tutorial, so this does nothing there.
		if(UFO_Flag == null) {
			return;
		}
		UFOFlagControl flagAnimControl = UFO_Flag.GetComponent<UFOFlagControl>();
		flagAnimControl.StartAnim();
	}
	
	/// <summary>
	/// Builds a runner with its own fresh attribute and full HP, starts it and routes its death to
	/// PlayerDead.
	/// </summary>
	void IniOtherPlayerControl(Character chara, Skateboard skateboard, Treasure[] treasures)
	{
        PlayerControl otherControl = PlayerControlGenerater.GetPlayer(chara, skateboard);
        PlayerAttribute otherAttribute = new PlayerAttribute(chara, skateboard, treasures);

		otherControl.Attribute = otherAttribute;
		otherControl.HP = otherControl.MaxHP;
		otherControl.StartRunning();
		otherControl.RegisterDeadCallBack(PlayerDead);
	}

	void Update() 
	{
		if(!gameStarted) {
			if(MultiplayerManager.Time >= StartRunningTime) {
				StartGame();
				gameStarted = true;
				PlayUFOFlagAnim();
			}else if(StartRunningTime - MultiplayerManager.Time < 3 && CountDownTimeGo && !CountDownTimeGo.activeSelf) {
				CountDownTimeGo.SetActive(true);
				Animator anim = CountDownTimeGo.GetComponent<Animator>();
				float tt = 3 - (StartRunningTime - MultiplayerManager.Time);
				anim.Play("Action", -1, tt);
			}
		}
		// Presses count from any time before the start until the window closes after it. The boost
		// triggers when the press lands within the window on either side. For example, with a
		// 0.5-second window, a press 0.3 seconds early sets triggerStartBoost for StartGame.
		if(MultiplayerManager.Time <= StartRunningTime + startBoostAllowTime) {
			if(Time.time > startBoostBlockInput && Input.anyKeyDown) {
				// Blocking input for twice the window means a good early press cannot be
				// overwritten by a second press before StartGame reads it.
				startBoostBlockInput = Time.time + startBoostAllowTime * 2;
				double interval = System.Math.Abs(StartRunningTime - MultiplayerManager.Time);
				triggerStartBoost = interval < startBoostAllowTime;
				// A good press after the start fires the boost at once and then blocks further
				// presses forever.
				if(gameStarted && triggerStartBoost)
				{
					if(MainPlayerControl.ExtraItemSkill == null || MainPlayerControl.ExtraItemSkill.ID != startBoostSkillID) {
						MainPlayerControl.UseSkill(startBoostSkillID);
						startBoostBlockInput = float.PositiveInfinity;
					}
				}
			}
		}
		if(MainPlayerControl == null) {
			return ;
		}
		LevelProgress = 0;
		if(null != updateFunction) {
			updateFunction();
        }
		if(Player == null) {
			return ;
		}
        lastDistance = Player.transform.position.x;
		// Elapsed race time in network seconds, used by the experience calculation in LeaveStage.
		expCalculator.SpentSeconds = MultiplayerManager.Time - StartRunningTime;
	}
	void LateUpdate() 
	{
		// Only the master client moves the cleanup object and unloads level pieces.
		if(MultiplayerManager.Instance.IsMasterClient) {
			float minPlayerX = float.MaxValue;
			foreach(PlayerControl pc in MultiplayerManager.NetworkPlayers) {
				if(pc) {
					minPlayerX = Mathf.Min(minPlayerX, pc.transform.position.x);
				}
			}
			if(SceneDestroyer) {
				// The destroyer sits 10 units behind the rearmost runner.
				SceneDestroyer.transform.position = new Vector3(minPlayerX - 10, SceneDestroyer.transform.position.y, SceneDestroyer.transform.position.z);
			}
			// The frontmost level piece is removed once the slowest runner is more than 46 units
			// past its minimum x, at most one piece per frame. For example, a runner at x 100 and
			// a piece at 50 gives 54, which is more than 50, so the piece is removed. The 46
			// matches the segment spacing in LoadAllScene.
			if(float.IsNegativeInfinity(LevelDesign.AllLevelDesignMinX) == false && minPlayerX - 46 > LevelDesign.AllLevelDesignMinX) {
				LevelDesign.RemoveMostFrontLevelDesignObject();
			}
		}
	}
	/// <summary>
	/// The UI is only hidden if Start reached the UIManager assignment. The network session is
	/// always closed and offline mode reset.
	/// </summary>
	public void OnDestroy()
	{
		if(_uiManager != null)
		{
			_uiManager.HideUI(UIType.MultiPlayerLevelUI);
		}
		GameManager.Instance.StopWatchGameIsPause(GameIsPause);
		MultiplayerManager.Instance.Disconnect();
		MultiplayerManager.Instance.OfflineMode = false;
	}
	
	public void HasFinished()
	{
		finished = true;
	}
	
	public void PlayerJump(bool isJump)
	{
		MainPlayerControl.Jump(isJump);
	}
	public void PlayerSlide(bool isSliding)
	{
		MainPlayerControl.Slide(isSliding);
	}
	/// <summary>
	/// The skill only fires while the runner has energy and its attribute is not disabled.
	/// </summary>
	public void UsePlayerSkill()
	{
		if(IsAlive && !mainAttribute.IsDisable)
		{
			mainAttribute.TriggerCharaSkill();
		}
	}
	
	public bool IsPlayerSkillReady()
	{
		if(mainAttribute == null)
		{
			return false;
		}
		
		return mainAttribute.IsCharaSkillReady();
	}
	
	/// <summary>
	/// Orbs of one element divided by the orbs a pet skill needs. For example, 6 of 10 gives 0.6.
	/// An index outside 0 to 2 gives 0.
	/// </summary>
	public float GetPetSkillChargeProgress(int index)
	{
		if(GainOrbCounts != null && index >= 0 && index < 3)
		{
			return (float)GainOrbCounts[index] / (float)mainAttribute.PetSkillChargeRequireOrbs;
		}else
		{
			return 0;
		}
	}
	/// <summary>
	/// Ignored once the level has finished. Time scale goes back to normal unless the game is
	/// paused, the background stops, and the runner revives, from the top when reviveAtTop is set.
	/// </summary>
	public void PlayerDead(bool reviveAtTop) 
	{
		if(finished == true) 
		{
			return ;
		}
		if(GameManager.Instance.gameIsPause == false)
			Time.timeScale = 1f;
		BackgroundManager.Instance.StopScroll();
		MainPlayerControl.StartRunRevive(reviveAtTop);
	}
	
	/// <summary>
	/// Death callback for any runner. The main runner goes through the handler above, other runners
	/// owned here revive directly, and remote runners are left alone.
	/// </summary>
	void PlayerDead(PlayerControl player, bool reviveAtTop)
	{
		if(player == MainPlayerControl) {
			PlayerDead(reviveAtTop);
		}else if(player.IsMine) {
			player.StartRunRevive(reviveAtTop);
		}
	}
	/// <summary>
	/// Camera shake and the red flash only react to the local runner.
	/// </summary>
	void PlayerDamaged(PlayerControl player)
	{
		if(player == MainPlayerControl) {
			LevelCamera.Shake();
			UnitySingleton<UIManager>.Instance.DamageRed.TriggerEffect();
		}
	}
	
	/// <summary>
	/// Ranks are first-come for each color. When the color is the local player's, the rank is also
	/// stored in PlayerPrefs for the result screen.
	/// </summary>
	public void SetPlayerRank(int colorIndex, int newRank)
	{
		if(!_goalResult.ContainsKey(colorIndex)) {
			_goalResult.Add(colorIndex, newRank);
		}
		if(MultiplayerManager.Instance.MyPlayer.ColorIndex == colorIndex) {
			playerRank = newRank;
			PlayerPrefs.SetInt("player-rank", playerRank); 
		}
	}
	
	/// <summary>
	/// Score starts at 30600 and loses 100 per whole second from start to goal. It gains 100 per
	/// unit of damage dealt, 3 per normal orb and 3000, 2000 or 1000 for ranks 1 to 3, and never
	/// drops below 0. For example, 120.7 seconds (-12000), damage 5.5 (+550), 40 orbs (+120) and
	/// rank 2 (+2000) give 21270.
	/// </summary>
	public void CalculateFinalScore(double goaltime)
	{
		reachGoalTime = goaltime;
		int rankBonus = 0;
		switch(playerRank) {
		case 1:
			rankBonus = 3000;
			break;
		case 2:
			rankBonus = 2000;
			break;
		case 3:
			rankBonus = 1000;
			break;
		}
		currentScore = (uint)Mathf.Max(0, 30600
			- 100 * (int)(reachGoalTime - StartRunningTime)
			+ (int)(100*totalDamage)
			+ 3 * orbCounter
			+ rankBonus
			);
	}
	/// <summary>
	/// Uses a 2-second delay before changing scene.
	/// </summary>
	public void LeaveStage() 
	{
		LeaveStage(2);
	}
	/// <summary>
	/// Stops the run and sets finished, which blocks PlayerDead and CheckBigEffect. Outside the
	/// tutorial it writes the results to PlayerPrefs, then clears the level roots and starts the
	/// delayed scene change, which runs as a coroutine on this component.
	/// </summary>
	public void LeaveStage(float delayTime) 
	{
        BackgroundManager.Instance.StopScroll();
		MainPlayerControl.StopRunning();
		HasFinished();
		GameManager.Instance.PauseGame(false);
		SharedMsgUI.Instance.Closed();
		if(UnitySingleton<TutorialManager>.Instance.IsInTutorial) {
			UnitySingleton<TutorialManager>.Instance.EndTutorial();
		}else {
			PlayerPrefs.SetInt("player-cachedresult", 1);

			PlayerPrefs.SetString("player-score", currentScore.ToString());

			// Coins are capped per game. For example, 1200 collected with a 1000 limit stores
			// 1000.
			uint realCollected = System.Math.Min(GameSetting.GainedCoinLimitPerGame, collectedCoins);
			PlayerPrefs.SetString("player-collectedcoins", realCollected.ToString());

			expCalculator.ExpBonusRate = mainAttribute.EXPBonusRate;
			expCalculator.IsCompleted = MainPlayerControl.HasReachedGoal;
			expLimitCalculator.IsCompleted = MainPlayerControl.HasReachedGoal;

            // Experience is the smaller of the formula result and the level's limit calculator.
            uint expResult = (uint)expCalculator.Calculate();
            expResult = System.Math.Min((uint)expLimitCalculator.Calculate(), expResult);

			Debug.LogFormat("Gained EXP: {0}\nIsCompleted={1}\nCurrentLevel={2}\nSpentSeconds={3}\nExpBonusRate={4}\nExpBonus={5}", 
				expResult,
				expCalculator.IsCompleted,
				expCalculator.CurrentLevel,
				expCalculator.SpentSeconds,
				expCalculator.ExpBonusRate,
				mainAttribute.EXPBonus);
			PlayerPrefs.SetString("player-gainedexp", expResult.ToString());

			PlayerPrefs.SetInt("player-useboost", useBoost ? 1 : 0);
			PlayerPrefs.SetInt("player-userelay", useRelay ? 1 : 0);
		}
		UnitySingleton<LevelManager>.Instance.SetLevelRootPos(Vector3.zero);
		UnitySingleton<LevelManager>.Instance.SetCurrentLevelRoot(null);
		UnitySingleton<LevelManager>.Instance.SetPreviousLevelRoot(null);
		StartCoroutine(DelayChangeScene(delayTime));
	}
	/// <summary>
	/// Grants the high sprint once per run. In the tutorial this is always allowed; otherwise item
	/// slot 3 must be in use.
	/// </summary>
	public void UseBoost()
	{
		if(UnitySingleton<TutorialManager>.Instance.IsInTutorial) {
			if(!useBoost) {
				useBoost = true;
				MainPlayerControl.GainHighSprint();
			}
		}
		else if(!useBoost && GameManager.Instance.GetItemUsing(3))
		{
			useBoost = true;
			MainPlayerControl.GainHighSprint();
		}
	}
	
	/// <summary>
	/// Works only once, and only with item slot 3... more precisely item slot 4 in use and a relay
	/// character chosen. Removing WaitingRelay stops the pending LeaveStage, and clearing finished
	/// re-enables death handling and big effects before the new runner is built.
	/// </summary>
	public void UseRelay()
	{
		if(
			!useRelay 
			&& GameManager.Instance.GetItemUsing(4) 
			&& GameManager.Instance.CurrentRelayCharacter != null
        		)
		{
			AudioController.PlayBGM();
			useRelay = true;
			updateFunction -= WaitingRelay;
			finished = false;
			IniRelayCharacter();
		}
	}
	const string DEAD_SOUND_EFFECT = "Sound/se_dead";

	/// <summary>
	/// Runs through updateFunction and counts down waitingRelayDuration. When it drops below 0 it
	/// unhooks itself, silences the music, plays the death sound and leaves the stage.
	/// </summary>
	void WaitingRelay()
	{
		waitingRelayDuration -= Time.deltaTime;
		if(waitingRelayDuration < 0)
		{
			updateFunction -= WaitingRelay;
			AudioController.PauseBGM();
			AudioController.PlaySE2D(ResourceCenter.Load(DEAD_SOUND_EFFECT) as AudioClip);
			LeaveStage();
		}
	}
	/// <summary>
	/// Swaps in the relay character. It reuses the shared attribute and spawns 3 units left of and
	/// 3 units above the old runner. The old body stops colliding and is destroyed after 3 seconds.
	/// </summary>
	void IniRelayCharacter()
	{
		Character newChara = GameManager.Instance.CurrentRelayCharacter;
        PlayerControl newPlayerControl = PlayerControlGenerater.GetPlayer(newChara, GameManager.Instance.CurrentSkateboard);

		mainAttribute.ChangeCharacter(newChara);
		newPlayerControl.transform.position = Player.transform.position + new Vector3(-3, 3);

		newPlayerControl.Attribute = mainAttribute;
		Collider2D oldCollider2D = Player.GetComponent<Collider2D>();
		oldCollider2D.enabled = false;
		oldCollider2D.attachedRigidbody.isKinematic = true;
		Destroy(Player, 3);
		
		// Callbacks move from the old control to the new one, so the dying body no longer reaches
		// PlayerDead or PlayerDamaged.
		MainPlayerControl.UnregisterDeadCallBack(PlayerDead);
		MainPlayerControl.UnregisterDamageCallBack(PlayerDamaged);
		MainPlayerControl = newPlayerControl;
		MainPlayerControl.RegisterDeadCallBack(PlayerDead);
		MainPlayerControl.RegisterDamageCallBack(PlayerDamaged);
        Player = newPlayerControl.gameObject;
		MainPlayerControl.StartRunning();
		MainPlayerControl.GetInvincible();
        m_LevelCamera.Target = Player.transform;

		BackgroundManager.Instance.StartScroll();

		// The relay runner starts with only a fraction of max HP, set by
		// GameSetting.RelayEnergyRate.
		MainPlayerControl.HP = MainPlayerControl.MaxHP * GameSetting.RelayEnergyRate;
		
		// Resumes any big attacks that were still queued.
		CheckBigEffect();
	}
	
	/// <summary>
	/// In the tutorial the box stays locked until the tutorial allows it. After use, the icon is
	/// cleared if no random skill remains.
	/// </summary>
	public void UseRandomBoxSkill()
	{
		if(UnitySingleton<TutorialManager>.Instance.IsInTutorial && !UnitySingleton<TutorialManager>.Instance.CanUseRandomBox)
		{
			return;
		}
		MainPlayerControl.UseRandomBoxSkill();

		if (MainPlayerControl.RandomBoxSkill == null) 
		{
			MultiPlayerLevelUIControl.SetRandomBoxSkillIcon(string.Empty);
		}
	}

    public void UsePetSkill(int index)
    {
        //確認該寵物技能已充滿
        if (GetPetSkillChargeProgress(index) >= 1)
        {
            MainPlayerControl.UsePetSkill(index);
        }
    }
	
	/// <summary>
	/// WaitForSeconds uses scaled time, so this waits delayTime seconds at the current time scale.
	/// </summary>
	IEnumerator DelayChangeScene(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		GameManager.Instance.LeaveRunScene();
		if(UnitySingleton<TutorialManager>.Instance.IsInTutorial) {
			UnitySingleton<TutorialManager>.Instance.EndTutorial();
		}
	}
	
	/// <summary>
	/// Once the main runner passes x 90000, it and the level are shifted back by the runner's x.
	/// For example, 90012 becomes 0, which keeps coordinates bounded.
	/// </summary>
	public void CheckPosition()
	{
		if(MainPlayerControl.transform.position.x > 90000)
		{
			float shift = -MainPlayerControl.transform.position.x;
			MainPlayerControl.transform.Translate(new Vector3(shift, 0, 0));
			UnitySingleton<LevelManager>.Instance.MoveLevelPosition(new Vector3(shift, 0, 0));
		}
	}
	
	
	/// <summary>
	/// Removing before adding means subscribing the same delegate twice leaves one entry. The other
	/// Oberver methods follow the same pattern.
	/// </summary>
	public void OberverScore(System.Action<object> callBack)
	{
		scoreChangeCallBack -= callBack;
		scoreChangeCallBack += callBack;
	}
	
	public void StopOberverScore(System.Action<object> callBack)
	{
		scoreChangeCallBack -= callBack;
	}
	
	public void OberverCoin(System.Action<object> callBack)
	{
		coinChangeCallBack -= callBack;
		coinChangeCallBack += callBack;
	}
	
	public void StopOberverCoin(System.Action<object> callBack)
	{
		coinChangeCallBack -= callBack;
	}
	
	public void OberverPercentageOfEnergy(System.Action<object> callBack)
	{
		energyChangeCallBack -= callBack;
		energyChangeCallBack += callBack;
	}
	
	public void StopOberverPercentageOfEnergy(System.Action<object> callBack)
	{
		energyChangeCallBack -= callBack;
	}
	
	public void OberverLevelProgress(System.Action<object> callBack)
	{
		levelProgressCallBack -= callBack;
		levelProgressCallBack += callBack;
	}
	
	public void StopOberverLevelProgress(System.Action<object> callBack)
	{
		levelProgressCallBack -= callBack;
	}
	
	public void OberverEnemy(System.Action<object> callBack)
	{
		enemyChangeCallBack -= callBack;
		enemyChangeCallBack += callBack;
	}
	
	public void StopOberverEnemy(System.Action<object> callBack)
	{
		enemyChangeCallBack -= callBack;
	}
	
	/// <summary>
	/// Passes the current NPC, so the enemy UI can refresh after damage.
	/// </summary>
	void SendEnemyChange()
	{
		if(null != enemyChangeCallBack) {
			enemyChangeCallBack(npc);
		}
	}
	
	public void UpdatePlayerBuffer(LastingTypes type, float value)
	{
		if(MainPlayerControl != null) {
			MainPlayerControl.UpdateBuffer(type, value);
		}
	}
	
	/// <summary>
	/// Only pickups by the local player count. Other players' calls return at once.
	/// </summary>
	public void GainObject(PlayerControl playerControl, CollectionTypes type, params float[] values) 
	{
		if(!playerControl || !playerControl.IsSelf) {
			return ;
		}
		switch (type) {
		case CollectionTypes.Balloon:
		case CollectionTypes.Balloon_Medium:
		case CollectionTypes.Balloon_Large:
			// Balloons only refresh the combo bonus and send a random pet, 1 to 3 (Random.Range's
			// int upper bound is exclusive), while an enemy is present.
			if(Enemy)
			{
				comboBonus = comboCounter * 0.001f;
                int petIndex = Random.Range(0, 3) + 1;
                MainPlayerControl.PetAttack(petIndex);
			}
			break;
		case CollectionTypes.Coin :
			// Coins per pickup are level money plus coin ability value plus flat bonus, times 1
			// plus the bonus rate, rounded up. For example, (2+1+0.5)*1.2 = 4.2 gives 5.
			CollectedCoins += (uint)System.Math.Ceiling(((float)(currentLVData.PlayerLvMoney + abilityCoin.AbilityValue01) + mainAttribute.CoinBonus) * (1f + mainAttribute.CoinBonusRate));
			playerControl.GainCoinCount++;
			break;
		case CollectionTypes.Coin_Special :
			if(values.Length>0) {
				// Special coins take their base from values[0] and truncate. For example,
				// (10+0.5)*1.2 = 12.6 gives 12.
				CollectedCoins += (uint)((values[0]+mainAttribute.CoinBonus) * (1+mainAttribute.CoinBonusRate));
			}
			break;
		case CollectionTypes.SkillDurationExtend :
			if(values.Length>0) {
				mainAttribute.ExtendBuffDuration(mainAttribute.charaSkill, values[0]);
			}
			break;
		case CollectionTypes.Score :
			break;
		}
	}
	
	/// <summary>
	/// Only the local player's pickups count. Normal orbs add to the score counter and to that
	/// element's charge count. Special orbs queue a big attack instead.
	/// </summary>
	public void GainOrb(PlayerControl playerControl, Orb.OrbType type) {
		if(!playerControl || !playerControl.IsSelf) {
			return ;
		}
		switch(type) {
		case Orb.OrbType.Water:
		case Orb.OrbType.Fire:
		case Orb.OrbType.Wind:
			orbCounter++;
			comboBonus = comboCounter * 0.001f;
			int caId = 0;
			switch(type) {
			case Orb.OrbType.Wind:
				caId = 1;
				playerControl.GainOrbCounts[1]++;
				break;
			case Orb.OrbType.Water:
				caId = 2;
				playerControl.GainOrbCounts[2]++;
				break;
			case Orb.OrbType.Fire:
				caId = 3;
				playerControl.GainOrbCounts[0]++;
				break;
			}
			break;
		case Orb.OrbType.WaterSpecial:
		case Orb.OrbType.FireSpecial:
		case Orb.OrbType.WindSpecial:
			caId = 0;
			switch(type) {
			case Orb.OrbType.WindSpecial:
				caId = 1;
				break;
			case Orb.OrbType.WaterSpecial:
				caId = 2;
				break;
			case Orb.OrbType.FireSpecial:
				caId = 3;
				break;
			}
			// The element id is queued before CharaAttack, so the big character's "hit" event
			// finds it. CheckBigEffect then shows the character.
			bigEffectQueue.Enqueue(caId);
			MainPlayerControl.CharaAttack(caId);
			CheckBigEffect();
			break;
		}
	}
	public void GainENBoost(float baseValue, Energyboost.ValueTypes type)
	{
		MainPlayerControl.GainENBoost(baseValue, type);
	}
	
	/// <summary>
	/// Skips when the local runner already holds a random skill. Last place (rank equal to the
	/// player count) uses box MaxPlayersPerRoom, so last place always gets that row. For example, 3
	/// players and rank 3 with a maximum of 4 uses box 4.
	/// </summary>
	public void GainRandomBox(int networkPlayerId)
	{
		if(MainPlayerControl.RandomBoxSkill != null) {
			return;
		}
		
		int rank = GetCurrentRank(networkPlayerId);
		if(rank == MultiplayerManager.NetworkPlayers.Count) {
			rank = MultiplayerManager.MaxPlayersPerRoom;
		}
		GainRandomBox(networkPlayerId, rank);
	}
	
	/// <summary>
	/// Weighted random pick from the box's rows. Icons are gathered for a roulette display, which
	/// only the local runner shows.
	/// </summary>
	void GainRandomBox(int networkPlayerId, int randomBoxID)
	{
		PlayerControl pc = MultiplayerManager.NetworkPlayers.LinqFirstOrDefault<PlayerControl>((p) => p.NetworkPlayerId == networkPlayerId);
		if(!pc) return;
		List<object> randomBoxObjectList = DataTableManager.GetData(EnumDataTables.RandomBox, randomBoxID) as List<object>;
		if(randomBoxObjectList == null) return;
		List<RandomBoxData> randomBoxDataList = new List<RandomBoxData>();
		List<string> skillIcon = new List<string>();
		foreach(object randomBoxObject in randomBoxObjectList) {
			if(randomBoxObject is RandomBoxData) {
				randomBoxDataList.Add(randomBoxObject as RandomBoxData);
			}
		}
		
		//根據該排名隨機決定道具
		float sum = 0;
		for (int i = 0; i < randomBoxDataList.Count; i++) 
		{
			sum += randomBoxDataList[i].SkillProbability;
			SkillData skillData = DataTableManager.GetData(EnumDataTables.Skill, randomBoxDataList[i].RandomSkillName) as SkillData;
			if(!string.IsNullOrEmpty(skillData.SkillIcon)) 
			{
				skillIcon.Add(skillData.SkillIcon);
			}
		}
		// Walks the rows, subtracting weights until the roll fits. For example, with weights 50,
		// 30 and 20 and a roll of 65: 65 is not under 50, leaving 15, which is under 30, so the
		// second row wins.
		float random = Random.Range(0, sum);
		for (int i = 0; i < randomBoxDataList.Count; i++) 
		{
			if(random < randomBoxDataList[i].SkillProbability)
			{
                pc.SetRandomBoxSkill(randomBoxDataList[i].RandomSkillName);
				break;
			}else
			{
				random -= randomBoxDataList[i].SkillProbability;
			}
		}
		
		// No row may be chosen (for example when all weights are 0), so the UI is only updated
		// when a skill was set.
		if(pc.RandomBoxSkill == null) {
			return;
		}
		
		if(pc == MainPlayerControl) {
			if(skillIcon.Count > 1) {
                MultiPlayerLevelUIControl.SetRandomBoxSkillIcon(MainPlayerControl.RandomBoxSkill.SkillIcon, skillIcon);

			}else {
				MultiPlayerLevelUIControl.SetRandomBoxSkillIcon(MainPlayerControl.RandomBoxSkill.SkillIcon);
			}
		}
	}

	/// <summary>
	/// Returns a finished projectile's object to the effect pool.
	/// </summary>
	public void ProjectileObjectFinished(Projectile pobj)
	{
		if(pobj) {
			EffectPool.RecycleInstance(pobj.gameObject);
		}
	}

	/// <summary>
	/// Looks for a contact point on the enemy layer between projectile and enemy. Without one, the
	/// projectile's own position is used as the hit point.
	/// </summary>
	void ProjectileObjectHit(NPCControl npcc, Collider2D other)
	{
		if(Physics2D.LinecastNonAlloc(other.transform.position, npcc.transform.position, hit, enemyMask) > 0) {
			ProjectileObjectHitHandle(npcc, other.gameObject, hit[0].point);
		}else {
			ProjectileObjectHitHandle(npcc, other.gameObject, other.transform.position);
		}
	}
	/// <summary>
	/// Finds the hit tag from a Projectile or TriggerEnter2DReceiver. Tag 0 means nothing happens.
	/// The particle lifetime, default 0.5 seconds, sets how long before a pet projectile is
	/// recycled.
	/// </summary>
	void ProjectileObjectHitHandle(NPCControl npcc, GameObject pogo, Vector3 hitPos) {
		if(!pogo) {
			return ;
		}
		float destroyseconds = 0.5f;
		int tag = 0;
		ParticleSystem ps = pogo.GetComponent<ParticleSystem>();
		if(ps) {
			destroyseconds = ps.startLifetime;
		}
		Projectile proj = pogo.GetComponent<Projectile>();
		if(proj) {
			// Tags 1 to 3 are pet shots, which stop on hit and go back to the pool. Higher tags
			// are big attacks that keep moving.
			if(proj.intTag <= 3) {
				proj.Stop();
			}else {
				Collider2D collider = GetComponent<Collider2D>();
				if(collider) {
					collider.enabled = false;
				}
			}
			tag = proj.intTag;
		}else {
			TriggerEnter2DReceiver ter2d = pogo.GetComponent<TriggerEnter2DReceiver>();
			if(ter2d) {
				tag = ter2d.Tag;
			}
		}
		if(tag == 0)
		{
			return ;
		}
		ProjectileObjectHit(npcc, tag, hitPos, pogo.transform.right);
		if(proj && proj.intTag <= 3) {
			EffectPool.RecycleInstance(pogo, destroyseconds);
		}
	}
	
	/// <summary>
	/// Damage only applies to the current enemy. Tags 1 to 3 use pet stats with element index
	/// tag-1, and tags 4 to 6 use character stats with element index tag-4.
	/// </summary>
	void ProjectileObjectHit(NPCControl npcc, int intTag, Vector3 pos, Vector3 poRight)
	{
		string hitEffect = string.Empty;
		
		if(npcc==EnemyControl && EnemyControl != null && npc != null) {
			int damage = 0;
			int elementIDmax0 = intTag - 1;
			if(intTag > 0 && intTag <= 3) {
				// Attack, plus rounded-up attack times each bonus (element matchup, own element
				// bonus, combo), then scaled by level and defense. For example, attack 100 with
				// bonuses 0.5, 0.1 and 0.05 gives 165 before DamagValue.
				damage = mainAttribute.PetAtk;
                damage += Mathf.CeilToInt(mainAttribute.PetAtk * GameFormula.GetElementAttackBonus(elementIDmax0, npc.MobElement - 1));
				damage += Mathf.CeilToInt(mainAttribute.PetAtk*mainAttribute.PetEleBonus[elementIDmax0]);
				damage += Mathf.CeilToInt(mainAttribute.PetAtk*comboBonus);
                damage = GameFormula.DamagValue(mainAttribute.PetLV, damage, npc.MobLV, npc.Def);
				hitEffect = mainAttribute.PetHitEffect[elementIDmax0];
				EnemyControl.Damaged(damage);
			}else if(intTag > 3 && intTag <= 6) {
				elementIDmax0 = intTag - 4;
				damage = mainAttribute.CharaAtk;
                damage += Mathf.CeilToInt(mainAttribute.CharaAtk * GameFormula.GetElementAttackBonus(elementIDmax0, npc.MobElement - 1));
                damage += Mathf.CeilToInt(mainAttribute.CharaAtk * mainAttribute.CharaEleBonus[elementIDmax0]);
				damage += Mathf.CeilToInt(mainAttribute.CharaAtk * comboBonus);
				damage = GameFormula.DamagValue(mainAttribute.CharaLV, damage, npc.MobLV, npc.Def);
				hitEffect = mainAttribute.CharaHitEffect[elementIDmax0];
				EnemyControl.BigDamaged(damage);
			}
			SendEnemyChange();
			if(Camera.main) {
				// The popup style follows the sign of the element matchup bonus: weak, neutral or
				// strong.
				switch(System.Math.Sign(GameFormula.GetElementAttackBonus(elementIDmax0, npc.MobElement-1))) {
					case -1:
						HUDManager.ShowValue(HUDManager.GeneralUITypeEnum.Damaged, damage, Camera.main.WorldToScreenPoint(pos));
						break;
					case 0:
						HUDManager.ShowValue(HUDManager.GeneralUITypeEnum.Normal, damage, Camera.main.WorldToScreenPoint(pos));
						break;
					case 1:
						HUDManager.ShowValue(HUDManager.GeneralUITypeEnum.Strengthen, damage, Camera.main.WorldToScreenPoint(pos));
						break;
				}
			}
			// On a kill, the next spawn waits SpawnDelay, plus 0.5 seconds when
			// backGroundChangeCounter reaches EnemyGroup (then the counter resets). The body
			// becomes physical and is knocked along the projectile's direction with force scaled
			// by damage, then destroyed after 3 seconds. The references are cleared so later hits
			// skip damage.
			if(npc.CurrentHP <= 0) {
				SpawnTime = Time.time + SpawnDelay;
				if(backGroundChangeCounter == GameSetting.EnemyGroup) {
					SpawnTime += 0.5f;
					backGroundChangeCounter = 0;
				}
				
				Rigidbody2D rdb2d = Enemy.GetComponent<Rigidbody2D>();
				rdb2d.isKinematic = false;
				rdb2d.constraints = RigidbodyConstraints2D.FreezeRotation;
				rdb2d.AddForceAtPosition(poRight*damage, pos);
				if(EnemyControl.animator) {
					EnemyControl.animator.enabled = false;
				}
				if(EnemyControl.GetComponent<Collider2D>()) {
					EnemyControl.GetComponent<Collider2D>().enabled = false;
				}
				Destroy(Enemy, 3);
				Enemy = null;
				EnemyControl = null;
				npc = null;
			}
		}
		GameObject effectObject = EffectPool.GetGameObjectInstance(hitEffect);
		if(!effectObject) {
			return ;
		}
		// Turning the effect off and on after moving it restarts it at the hit point, facing back
		// toward the shooter. It returns to the pool after 0.4 seconds.
		effectObject.SetActive(false);
		effectObject.transform.position = pos;
		effectObject.transform.right = -poRight;
		effectObject.SetActive(true);
		EffectPool.RecycleInstance(effectObject, 0.4f);
	}
	/// <summary>
	/// Replaces the big character instance with the prefab named by the attribute, under
	/// bigCharaRoot. Its animation events are routed to AnimationClipTag, and it starts hidden
	/// until CheckBigEffect shows it.
	/// </summary>
	void SetBigCharaGameObject()
	{
		if(mainAttribute == null || mainAttribute == null) {
			return;
		}
		if(bigCharaGO) {
			Destroy(bigCharaGO);
		}
		bigCharaGO = ResourceCenter.Load("Prefabs/Role/" + mainAttribute.BigCharaObject) as GameObject;
		if(bigCharaGO) {
			bigCharaGO = Instantiate(bigCharaGO) as GameObject;
			bigCharaGO.transform.parent = bigCharaRoot.transform;
			bigCharaGO.transform.localScale = Vector3.one;
			AnimationEventReceiver aer = bigCharaGO.GetComponent<AnimationEventReceiver>();
			if(!aer) {
				aer = bigCharaGO.AddComponent<AnimationEventReceiver>();
			}
			aer.RegisterEvent(AnimationClipTag);
			bigCharaGO.SetActive(false);
			bigCharaAnim = bigCharaGO.GetComponent<Animator>();
		}
	}
	/// <summary>
	/// Handles animation events from the big character. On "hit", one queued attack is taken and
	/// launched as a projectile. On "end", the character hides when the queue is empty or starts
	/// the next queued attack.
	/// </summary>
	void AnimationClipTag(string tag) {
		switch(tag.ToLower()) {
		case "hit":
			if(bigEffectQueue.Count == 0) {
				break;
			}
			int idx = bigEffectQueue.Dequeue();
			if(idx < 1 || idx > 3) {
				break;
			}
			GameObject go = null;
			if(EffectPool) {
				go = EffectPool.GetGameObjectInstance(mainAttribute.CharaAttackEffect[idx-1]);
			}
			if(!go) {
				break;
			}
			
			Projectile projectile = go.GetComponent<Projectile>();
			// Effects without a Projectile component get one that expires after 1.5 seconds.
			if(!projectile) {
				projectile = go.AddComponent<Projectile>();
				projectile.DurationType = DurationTypes.Time;
				projectile.duration = 1.5f;
			}
			if(projectile.DurationType == DurationTypes.Forward) {
				projectile.moveSpeed = Mathf.Max(projectile.moveSpeed, 1.0f);
			}
			
			Collider2D collider = projectile.GetComponent<Collider2D>();
			if(collider) {
				collider.enabled = true;
			}
			NGUITools.SetLayer(go, 13);
			
			// Tags 4 to 6 make ProjectileObjectHit use character damage.
			projectile.intTag = 3 + idx;
			projectile.MoveSpace = Space.Self;
			projectile.transform.parent = Camera.main.transform;
			
			// The start and end are offset by the distance from pivot to renderer center, so the
			// visible center travels from the big character to bigEffectEndLoaclPos in camera
			// space.
			if(projectile.GetComponent<Renderer>()) {
				Vector3 vecoff = projectile.transform.position - projectile.GetComponent<Renderer>().bounds.center;
				projectile.StartMove(Camera.main.transform.InverseTransformPoint(bigCharaGO.transform.position) + vecoff, 
					bigEffectEndLoaclPos + vecoff
					, BigAttackEffectEnd
					);
			}else {
				projectile.StartMove(Camera.main.transform.InverseTransformPoint(bigCharaGO.transform.position),
					bigEffectEndLoaclPos
					, BigAttackEffectEnd
					);
			}
			
			
			break;
		case "end":
			if(bigEffectQueue.Count == 0) {
				bigCharaGO.SetActive(false);
				if(MainPlayerControl) {
					MainPlayerControl.CharaStopAttack();
				}
			}else {
				// Only peeks here. The next "hit" event dequeues the attack.
				MainPlayerControl.CharaAttack(bigEffectQueue.Peek());
			}
			break;
		}
	}
	
	void BigAttackEffectEnd(Projectile po) {
		EffectPool.RecycleInstance(po.gameObject);
	}

	/// <summary>
	/// The pool's loader. It stamps each new instance with its effect name so the pool can file it,
	/// and returns null when the prefab is missing.
	/// </summary>
	GameObject LoadEffect(string name) {
		GameObject po = ResourceCenter.Load(string.Format("Prefabs/Effect/{0}", name)) as GameObject;
		if(po) {
			po = Instantiate(po) as GameObject;
			GameObjectInstance goi = po.GetComponent<GameObjectInstance>();
			if(!goi) {
				goi = po.AddComponent<GameObjectInstance>();
			}
			goi.ID = name;
		}
		return po;
	}
	/// <summary>
	/// Prewarms the pool with 100 instances of each of the three bullet effects.
	/// </summary>
	void InitPetAttackEffect() {
		//Init Attack Effect
		for(int i = 0;i < 100;i++) {
			GameObject attackGO = LoadEffect("bullet_wind");
			EffectPool.RecycleInstance(attackGO);
		}
		for(int i = 0;i < 100;i++) {
			GameObject attackGO = LoadEffect("bullet_fire");
			EffectPool.RecycleInstance(attackGO);
		}
		for(int i = 0;i < 100;i++) {
			GameObject attackGO = LoadEffect("bullet_ice");
			EffectPool.RecycleInstance(attackGO);
		}
	}

	/// <summary>
	/// Starts async loads for every player's character, pet and treasure skills, and for every
	/// skill in random boxes 1 to MaxPlayersPerRoom, which is the range GainRandomBox can reach.
	/// Players without an attribute yet are skipped.
	/// </summary>
	void PreLoadAllSkillObject() {
		foreach(PlayerControl pc in MultiplayerManager.NetworkPlayers) {
			if(pc.Attribute != null) {
				PreLoadSkillObject(pc.Attribute.charaSkill);
				if(pc.Attribute.petSkills != null) {
					for(int j = 0;j < pc.Attribute.petSkills.Length;j++) {
						if(pc.Attribute.petSkills[j] != null) {
							PreLoadSkillObject(pc.Attribute.petSkills[j]);
						}
					}
				}
				if(pc.Attribute.currentTreasure != null) {
					for(int j = 0; j < pc.Attribute.currentTreasure.Length; j++) {
						if(pc.Attribute.currentTreasure[j] != null) {
							PreLoadSkillObject(pc.Attribute.currentTreasure[j].SkillID);
						}
					}
				}
			}
		}
		for(int i = 1; i <= MultiplayerManager.MaxPlayersPerRoom; i++) {
			List<object> randomBoxObjectList = DataTableManager.GetData(EnumDataTables.RandomBox, i) as List<object>;
			if(randomBoxObjectList == null) continue;
			foreach(object randomBoxObject in randomBoxObjectList) {
				if(randomBoxObject is RandomBoxData) {
					PreLoadSkillObject((randomBoxObject as RandomBoxData).RandomSkillName);
				}
			}
		}
	}
	
	public void PreLoadSkillObject(ushort skillID) {
		PreLoadSkillObject(new Skill(skillID));
	}
	/// <summary>
	/// Only requests async loads of the skill's object, hit effect and extra effects. Nothing waits
	/// for them.
	/// </summary>
	public void PreLoadSkillObject(Skill skill) {
		if(skill == null) {
			return;
		}
		ResourceCenter.LoadAsync(string.Format("Prefabs/Effect/{0}", skill.SkillGameObject));
		ResourceCenter.LoadAsync(string.Format("Prefabs/Effect/{0}", skill.SkillHitEffect));
		for(int i = 0; i < skill.effectObject.Length; i++) {
			ResourceCenter.LoadAsync(string.Format("Prefabs/Effect/{0}", skill.effectObject[i]));
		}
	}
	
	/// <summary>
	/// Creates an unpooled instance with all sprites on the Foreground layer and an order of at
	/// least 3 (1 becomes 3, 5 stays 5). The caller destroys it.
	/// </summary>
	public GameObject LoadSkillObject(string name) {
		GameObject po = ResourceCenter.Load(string.Format("Prefabs/Effect/{0}", name)) as GameObject;
		if(po) {
			po = Instantiate(po) as GameObject;
			foreach(SpriteRenderer sr in po.GetComponentsInChildren<SpriteRenderer>(true)) {
				sr.sortingLayerName = "Foreground";
				sr.sortingOrder = Mathf.Max(3, sr.sortingOrder);
			}
			return po;
		}
		return null;
	}

	/// <summary>
	/// Only one background at a time. The id is padded to two digits, so 7 loads
	/// "Dynamic_Skills_07". It sits one unit in front of the camera.
	/// </summary>
	public void ShowSkillBackground(ushort bgID)
	{
		if(SkillEffectBackground) {
			HideSkillBackground();
		}
		SkillEffectBackground = EffectPool.GetGameObjectInstance(string.Format("Dynamic_Skills_{0:00}", bgID));
		if(SkillEffectBackground) {
			SkillEffectBackground.transform.parent = m_LevelCamera.transform;
			SkillEffectBackground.transform.localPosition = Vector3.forward;
		}
	}
	public void HideSkillBackground()
	{
		if(SkillEffectBackground) {
			EffectPool.RecycleInstance(SkillEffectBackground);
			SkillEffectBackground = null;
		}
	}
	/// <summary>
	/// Freezes the big character's animation while paused. On resume it shows the character again
	/// if attacks are still queued.
	/// </summary>
	void GameIsPause(bool isPause)
	{
		if(bigCharaAnim) {
			bigCharaAnim.enabled = !isPause;
		}
		if(!isPause) {
			CheckBigEffect();
		}
	}

	public void ShowHighSpeedEffect(bool isShow) 
	{
		if(HighSpeedEffect) {
			HighSpeedEffect.SetActive(isShow);
		}
	}
	
	/// <summary>
	/// Goes through GameManager's level control. Convert.ToUInt32 rounds a float to the nearest
	/// whole number, with ties to even, so coins are rounded up first. Coins also notify the coin
	/// observer.
	/// </summary>
	void BuffEffectTriggered (BuffEffectTypes effectType, float value) {
		switch(effectType) {
		case BuffEffectTypes.ExtraExp:
			GameManager.Instance.MainLevelControl.GainedExp += System.Convert.ToUInt32(value);
			break;
		case BuffEffectTypes.ExtraCoin:
			GameManager.Instance.MainLevelControl.CollectedCoins += System.Convert.ToUInt32(Mathf.Ceil(value));
			break;
		}
	}
	
	public int GetCurrentRank() 
	{
		return GetCurrentRank(MultiplayerManager.Instance.LocalPlayerId);
	}
	
	/// <summary>
	/// Returns 0 for an unknown player and the stored rank for a finished one. Otherwise,
	/// unfinished players are sorted by x, furthest first with destroyed ones last, and the rank is
	/// position plus finished count. For example, with 2 finished and the player second among the
	/// rest, the rank is 4.
	/// </summary>
	public int GetCurrentRank(int networkPlayerId)
	{
		int rank = 0;
		PlayerControl localPlayer = MultiplayerManager.NetworkPlayers.LinqFirstOrDefault<PlayerControl>((p) => p.NetworkPlayerId == networkPlayerId);
		if(!localPlayer) return 0;
		if(_goalResult.TryGetValue(localPlayer.ColorIndex, out rank)) {
			return rank;
		}
		List<PlayerControl> pcl = new List<PlayerControl>();
		foreach(PlayerControl pc in MultiplayerManager.NetworkPlayers) {
			if(!_goalResult.ContainsKey(pc.ColorIndex)) {
				pcl.Add(pc);
			}
		}
		pcl.Sort((p1, p2) => {
			if(p1 && p2) {
				Vector3 pos = p1.transform.position;
				return -pos.x.CompareTo(p2.transform.position.x);
			}
			if(p1) {
				return -1;
			}else if(p2) {
				return 1;
			}
			return 0;
		});
		return pcl.IndexOf(localPlayer) + 1 + _goalResult.Count;
	}
	
	/// <summary>
	/// Fraction of the level length covered by that player's x. Returns -1 when the player is not
	/// found.
	/// </summary>
	public float GetPlayerProgress(int playerID)
	{
		PlayerControl daPc = MultiplayerManager.NetworkPlayers.Find((p) => p.NetworkPlayerId == playerID);
		if(daPc) {
			return daPc.transform.position.x / UnitySingleton<LevelManager>.Instance.CurrentLevelLength;
		}
		return -1;
	}
	
	public void TriggerInfinityFloor(bool open) 
	{
	}
	
	/// <summary>
	/// Summed damage feeds CalculateFinalScore at 100 points per unit.
	/// </summary>
	public void CountMyDamageToOthers(float newDamage) 
	{
		totalDamage += newDamage;
	}
	
	/// <summary>
	/// Opens a 3-second camera view of another player in a corner, on the side where that player is
	/// relative to the local runner. A repeat for the same player replaces its entry, and the slot
	/// position is the side's entry count minus one.
	/// </summary>
	public void SetMiniCamera(PlayerControl target) 
	{
		removeNullMiniCameras(ref miniCamerasRight);
		removeNullMiniCameras(ref miniCamerasLeft);
		
		Dictionary<int, GameObject> targetDictionary = miniCamerasLeft;
		Vector2[] targetVector2s = miniCameraPositionLeft;
		bool isRight = false;
		if(target.transform.position.x > Player.transform.position.x) {
			isRight = true;
			targetDictionary = miniCamerasRight;
			targetVector2s = miniCameraPositionRight;
		}
		GameObject newMinicamera = new GameObject("miniCamera");
		if(targetDictionary.ContainsKey(target.NetworkPlayerId)) {
			targetDictionary[target.NetworkPlayerId] = newMinicamera;
		}else {
			targetDictionary.Add(target.NetworkPlayerId, newMinicamera);
		}
		HitNotifyCamera hitNotifyCamera = newMinicamera.AddComponent<HitNotifyCamera>();
		hitNotifyCamera.SetRect(targetVector2s[targetDictionary.Count-1].x, targetVector2s[targetDictionary.Count-1].y, 0.1f, 0.14f);
		hitNotifyCamera.SetTarget(target.transform);
		Destroy(newMinicamera, 3f);
		
		MultiPlayerLevelUIControl.ShowNotifyWindow(isRight, targetDictionary.Count - 1, 3f);
	}

	public void OnProjectileFinished(Projectile projectile)
	{
		if(!projectile) {
			return ;
		}
		// Spawns the carried skill's hit effect for 3 seconds and destroys the projectile.
		AllSkillCarriers.Remove(projectile as SkillCarrier);
		GameObject hitEffect = GameManager.Instance.MainLevelControl.LoadSkillObject(projectile.CarrySkill.SkillHitEffect);
		if(hitEffect) {
			hitEffect.SetActive(false);
			hitEffect.transform.position = transform.position;
			hitEffect.SetActive(true);
			GameObject.Destroy(hitEffect, 3f);
		}
		GameObject.Destroy(projectile.gameObject);
	}
	
	/// <summary>
	/// Keys are gathered first because removing from a dictionary while enumerating it throws.
	/// Destroyed Unity objects compare equal to null.
	/// </summary>
	private void removeNullMiniCameras(ref Dictionary<int, GameObject> dictionary) 
	{
		List<int> removedKeys = new List<int>();
		foreach(KeyValuePair<int, GameObject> pair in dictionary) {
			if(pair.Value == null) {
				removedKeys.Add(pair.Key);
			}
		}
		foreach(int key in removedKeys) {
			dictionary.Remove(key);
		}
	}
	
	/// <summary>
	/// Takes ownership of NPC runners and turns on auto control. Dead ones revive, from the top if
	/// they fell below y -2.505. Their deaths then route to PlayerDead.
	/// </summary>
	public void TakeAIControl() 
	{
		foreach(PlayerControl player in MultiplayerManager.NetworkPlayers) {
			if(!player) {
				
			}else if(player.IsNPC) {
                player.GetControlOwnership(true);
				player.Attribute = player.Attribute;
				player.IsAutoControl = true;
				if(player.IsDead) {
                    player.StartRunRevive(player.transform.position.y < -2.505f);
				}
				player.RegisterDeadCallBack(PlayerDead);
			}
		}
	}
	
	/// <summary>
	/// Shows the big character only while the level is running and attacks are queued. Its
	/// animation events take over from there.
	/// </summary>
	void CheckBigEffect()
	{
		if(!finished && bigEffectQueue.Count > 0 && bigCharaGO)
		{
			bigCharaGO.SetActive(true);
		}
	}
	/// <summary>
	/// Streams level segments until the final goal appears. The scene is the test scene, the next
	/// tutorial scene, the next opening scene, or a random scene of the current difficulty. Each
	/// new root goes 46 units right of the current one, and the current root becomes the previous
	/// one. An empty name skips the load, and the loop waits a frame each pass.
	/// </summary>
	public IEnumerator LoadAllScene() {
		string NextScene = "";
		while(!Goal.FinalGoal) {
			if(UnitySingleton<LevelManager>.Instance.TestScene) {
				NextScene = UnitySingleton<LevelManager>.Instance.TestSceneName;
			}else if(UnitySingleton<TutorialManager>.Instance.IsInTutorial) {
				if(!UnitySingleton<LevelManager>.Instance.TutorialSceneDone) {
					NextScene = UnitySingleton<LevelManager>.Instance.NextTutorialScene();
				}
			}else if(!UnitySingleton<LevelManager>.Instance.BeginSceneDone) {
				NextScene = UnitySingleton<LevelManager>.Instance.NextBeginScene();
			}else {
				NextScene = UnitySingleton<LevelManager>.Instance.GetRandomSceneNameOfDifficulty();
			}
			UnitySingleton<UIManager>.Instance.ShowDebugText(NextScene);
			UnitySingleton<LevelManager>.Instance.SetCurrentLevelName(NextScene);
			UnitySingleton<LevelManager>.Instance.SetLevelRootPos(UnitySingleton<LevelManager>.Instance.CurrentLevelRoot.transform.position + new Vector3(46, 0));
			UnitySingleton<LevelManager>.Instance.SetPreviousLevelRoot(UnitySingleton<LevelManager>.Instance.CurrentLevelRoot);
			
			if(!string.IsNullOrEmpty(NextScene)) {
				yield return ResourceCenter.LoadLevelAdditiveAsync(NextScene);
			}
			yield return new WaitForEndOfFrame();
		}
	}
}
