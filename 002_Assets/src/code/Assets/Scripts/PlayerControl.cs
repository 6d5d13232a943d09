/*
 * Drives one racer in a networked side-scrolling run. It holds the racer's identity, HP and a
 * PlayerAttribute whose effect, skill and buff callbacks it hooks. It loads the character and
 * board models asynchronously and forwards run, jump and slide input to PlatformerCharacter2D on
 * each physics step. The locally owned instance (IsMine) acts for the racer and sends named custom
 * calls through MultiplayerManager, such as CorrectPosition, Jump, PlaySkill, Dead and Revive,
 * whose names match methods of this class. Copies owned elsewhere predict their position from the
 * last synced position, time and speed. Per-frame work runs through the updateAction delegate,
 * which pet-attack and revive sequences join and leave on their own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(PlatformerCharacter2D))]
public class PlayerControl : MonoBehaviour, ICustomCallReceiver {
    /// <summary>
    /// Cooldown in seconds between two encounter exchanges with the same opponent. OtherPlayerEnter
    /// adds it to Time.time and stores the result in EncounterPlayerAvailableTime.
    /// </summary>
    private const double PlayerEncounterInteval = 1d;
    /// <summary>
    /// Floor height. FixedUpdate holds non-owned copies at or above it, and NPCs that fall below
    /// MIN_Y are put back at this height.
    /// </summary>
    public const float GROUND_Y = -2.505f;
    private const float MIN_Y = -8f;
    /// <summary>
    /// Caster ids are NetworkPlayerId * CasterIDMask plus a counter from 0 to 9999. For example,
    /// player 3 with counter 42 gets 30042, so ids made by different players cannot collide.
    /// </summary>
    private const int CasterIDMask = 10000;
    private const float TestSpeedScale = 1f;
    /// <summary>
    /// The owner resends its position at least this often, measured in MultiplayerManager.Time
    /// seconds, even when its speed has not changed.
    /// </summary>
    private const float ForceSyncPositionInterval = 3f;

    /// <summary>
    /// Values of Skill.EffectFollow. EffectChange uses them to decide which encounter list a
    /// TimeBomb buff joins, and which effect visuals get an encounter trigger.
    /// </summary>
    private const int ShiftEffect = 2;
    private const int CloneEffect = 3;

    /// <summary>
    /// Values of Skill.SkillMoveType. OnSkillTrigger switches on them to pick a target, and
    /// PlaySkill switches on them to pick how the skill is shown or spawned.
    /// </summary>
    private const int SelfProjectile = 2;
    private const int SelfFull = 3;
    private const int SelfProjectile_BumpTarget = 4;
    private const int PlayerBuff = 5;
    private const int CasterProjectile = 6;
    private const int CasterBuff = 7;
    private const int SingleProjectile = 8;
    private const int PlayerTemporaryGlobalBuff = 9;

    public int NetworkPlayerId {
        get;
        set;
    }
    /// <summary>
    /// For an NPC simulated on this client, returns the local player's id, so the NPC counts as
    /// owned by this client. In every other case it returns NetworkPlayerId. Assigning a value has
    /// no effect.
    /// </summary>
    public int OwnerPlayerId {
        get {
            if (IsNPC) {
                if (IsMine) {
                    return MultiplayerManager.Instance.LocalPlayerId;
                }
            }
            return NetworkPlayerId;
        }
        set {
        }
    }
    private int m_colorIndex = 1;
    public int ColorIndex {
        get {
            return m_colorIndex;
        }
    }
    private ushort charID;
    public ushort CharID {
        get {
            return charID;
        }
    }
    private ushort petID;
    public ushort PetID {
        get {
            return petID;
        }
    }
    private string playerFBID = string.Empty;
    public string PlayerFBID {
        get {
            return playerFBID;
        }
    }
    private string playerGUID = string.Empty;
    public string PlayerGUID {
        get {
            return playerGUID;
        }
    }
    private string playerName = "NoName";
    public string PlayerName {
        get {
            return playerName;
        }
    }

    private PlatformerCharacter2D character;
    private bool jump;

    private bool slide;

    private bool startRunning;
    public bool IsRunning {
        get {
            return startRunning;
        }
    }
    public bool IsGround {
        get {
            return character.IsGround;
        }
    }
    public bool IsJump {
        get {
            return jump;
        }
    }
    public bool IsDoubleJump {
        get {
            return character.DoubleJump;
        }
    }

    private bool isDead = false;
    public bool IsDead {
        get {
            return isDead;
        }
    }

    private bool playerInitialized = false;

    private Transform _petPOSTrans;
    /// <summary>
    /// Assigning this also records the transform's current local position as petbaseLocalPos.
    /// PetAttackUpdate later lifts the pet away from that rest position and brings it back to it.
    /// </summary>
    public Transform petPOSTrans {
        get {
            return _petPOSTrans;
        }
        set {
            _petPOSTrans = value;
            if (_petPOSTrans) {
                petbaseLocalPos = _petPOSTrans.transform.localPosition;
            }
        }
    }

    private Vector3 petbaseLocalPos;

    /// <summary>
    /// petAttackEnd is the Time.time at which the pet stops rising. petAttackTimer is the Lerp
    /// factor, which grows by 2 per second, so the pet closes most of the gap within about half a
    /// second.
    /// </summary>
    private float petAttackEnd = 0f;
    private float petAttackTimer = 0f;
    /// <summary>
    /// Both arrays are indexed by attackType - 1, so attack types 1 to 3. Each slot is filled from
    /// the effect pool the first time it is needed, then reused by toggling it active.
    /// </summary>
    private GameObject[] petCastEffect = new GameObject[3];
    private GameObject[] charaCastEffect = new GameObject[3];
    /// <summary>
    /// Keyed by effect prefab name, so buffs that share a prefab share one displayed instance.
    /// EffectInfo counts the buffs that still require it, and the instance goes back to the pool
    /// when that count reaches zero.
    /// </summary>
    private Dictionary<string, EffectInfo<GameObject>> continueEffect = new Dictionary<string, EffectInfo<GameObject>>();
    /// <summary>
    /// Follow-skill visuals keyed by a 64-bit value from the prefab name hash and the caster hash.
    /// ShowFollowSkillEffectObject builds the key.
    /// </summary>
    private Dictionary<long, EffectInfo<SkillObject>> SkillEffectObjects = new Dictionary<long, EffectInfo<SkillObject>>();
    /// <summary>
    /// Buffs that move between racers when they touch. PlayerEncounter removes Shift buffs from
    /// whoever held them, while Clone buffs stay with the holder and are also copied to the other
    /// racer.
    /// </summary>
    public List<BuffEffect> ShiftBuffList = new List<BuffEffect>();
    public List<BuffEffect> CloneBuffList = new List<BuffEffect>();

    public Collider2D StandCollider;
    public Collider2D SlideCollider;

    private Rigidbody2D _cachedRigidbody = null;
    private Rigidbody2D CachedRigidbody {
        get {
            if (!_cachedRigidbody) {
                _cachedRigidbody = GetComponent<Rigidbody2D>();
            }
            return _cachedRigidbody;
        }
    }

    /// <summary>
    /// Multiplier from 1 to 3 on the synced speed of a non-owned copy. FixedUpdate recomputes it so
    /// that a copy lagging behind its predicted position speeds up until it catches up.
    /// </summary>
    private float posCorrectSpeedRate = 1f;

    /// <summary>
    /// Skill objects that PlaySkill has already built, one per skill id, each with Caster set to
    /// this control.
    /// </summary>
    private List<Skill> usedSkill = new List<Skill>();

    private PlayerAttribute _attribute;
    /// <summary>
    /// Stats built from character, board and treasure levels for copies and NPCs in
    /// InitializeInstance. SetToPlayMode swaps them into Attribute.
    /// </summary>
    private PlayerAttribute _levelAttribute;
    public Skill RandomBoxSkill { get; protected set; }
    public Skill ExtraItemSkill { get; protected set; }

    private Action<PlayerControl> PlayerDamageCallback;
    private Action<PlayerControl, bool> PlayerDeadCallback;

    public TriggerEnter2DReceiver OtherPlayerTriggerReceiver;
    /// <summary>
    /// For each opponent id, the earliest Time.time at which another encounter with that opponent
    /// may happen.
    /// </summary>
    private Dictionary<int, double> EncounterPlayerAvailableTime = new Dictionary<int, double>();

    /// <summary>
    /// Caster id last produced by CasterIDStep, or last received through PlaySkill.
    /// </summary>
    private int m_lastCasterId = 0;

    /// <summary>
    /// Coins collected toward the character skill. BaseUpdate shows the ratio on MainSkillMeter and
    /// resets the count to zero when the skill fires.
    /// </summary>
    public Int32 GainCoinCount;
    public SkillMeterEffect MainSkillMeter;

    /// <summary>
    /// One orb count per pet skill index. UsePetSkill compares it with PetSkillChargeRequireOrbs
    /// and clears it when the skill fires.
    /// </summary>
    [HideInInspector]
    public Int32[] GainOrbCounts = new Int32[3];

    /// <summary>
    /// 已達終點
    /// </summary>
    private bool hasReachedGoal = false;
    public bool HasReachedGoal {
        get {
            return hasReachedGoal;
        }
    }
    private int m_rank = 0;

    #region 復活
    /// <summary>
    /// Each call to Revive increments this on every instance. Revivable stays true while the count
    /// is below Attribute.ReviveTimes.
    /// </summary>
    private float ReviveTimes = 0;
    public bool Revivable {
        get {
            return ReviveTimes < Attribute.ReviveTimes;
        }
    }
    /// <summary>
    /// A single countdown reused for both revive phases. StartRunRevive sets it to 0.5 s before
    /// Revive, and ReviveDelay then sets it to 1 s before running resumes.
    /// </summary>
    private float ReviveEffectTime = 1f;
    private Vector3 m_respawnPosition = Vector3.zero;
    #endregion

    #region 屬性
    public PlayerAttribute Attribute {
        get {
            return _attribute;
        }
        // The old attribute's callbacks are detached before the new one is attached. Without this,
        // replacing the attribute (as SetToPlayMode does) would leave the old one still calling
        // EffectChange and the other handlers here.
        set {
            if (_attribute != null) {
                _attribute.UnregeisterEffectChange(EffectChange);
                _attribute.SkillTriggerCallback = null;
                _attribute.UnregeisterBuffEffectTriggered(BuffEffectTriggered);
            }
            _attribute = value;
            if (_attribute != null) {
                _attribute.RegeisterEffectChange(EffectChange);
                _attribute.SkillTriggerCallback = OnSkillTrigger;
                _attribute.RegeisterBuffEffectTriggered(BuffEffectTriggered);
                if (_attribute.charaSkill != null) {
                    _attribute.charaSkill.Caster = this;
                }
                _attribute.CurrentPlayerControl = this;
            }
        }
    }
    private float _speed = 0;
    /// <summary>
    /// The owner reads the live Attribute speed. A copy uses the last speed received through
    /// CorrectSpeed, multiplied by posCorrectSpeedRate so that it can close a position gap.
    /// </summary>
    public float Speed {
        get {
            if (IsMine) {
                return Attribute.Speed * TestSpeedScale;
            }
            else {
                 return _speed * posCorrectSpeedRate;
            }
        }
    }
    public float JumpForce {
        get {
            if (character) {
                return character.jumpForce;
            }
            return 0f;
        }
    }

    public float pmovespeed = 3f;

    public bool HasMagnet { get; protected set; }
    public float MagnetSqrRange { get; protected set; }
    public bool HasEnlarge { get; protected set; }
    #endregion

    private Action updateAction;
    private bool charGOLoaded = false, boardGOLoaded = false;
    private GameObject charGO = null, boardGO = null, headArrow = null;
    /// <summary>
    /// True once both load callbacks have run successfully. The board callback sets its flag even
    /// when its prefab is missing, but the character flag is set only after a successful load.
    /// </summary>
    public bool IsModelLoaded {
        get {
            return charGOLoaded && boardGOLoaded;
        }
    }
    private Character playerCharacter;
    public Character PlayerCharacter {
        get {
            return playerCharacter;
        }
    }
    private Skateboard playerSkateboard;
    public Skateboard PlayerSkateboard {
        get {
            return playerSkateboard;
        }
    }


    private float _hp = 0f;
    public float HP {
        get {
            return _hp;
        }
        // Writes are ignored on copies not owned here, so only the owner's HP changes. If HP
        // reaches 0 or below, Dead(false) runs once, because IsDead blocks repeats. The value is
        // not clamped to MaxHP.
        set {
            if (IsMine) {
                _hp = value;
                if (_hp <= 0 && !IsDead) {
                    Dead(false);
                }
            }
        }
    }
    public float MaxHP {
        get {
            return Attribute == null ? 0 : Attribute.HP;
        }
    }

    private bool _walkingOnAirFloor = false;
    public bool WalkingOnAirFloor {
        get {
            return _walkingOnAirFloor;
        }
        // Turning the floor on always enables the level's infinity floor. Turning it off disables
        // that floor only when the character isn't invincible, so an invincibility flash keeps the
        // floor up.
        protected set {
            _walkingOnAirFloor = value;
            if (_walkingOnAirFloor) {
                UnitySingleton<GameManager>.Instance.MainLevelControl.TriggerInfinityFloor(true);
            }
            else if (!character.Invincible) {
                UnitySingleton<GameManager>.Instance.MainLevelControl.TriggerInfinityFloor(false);
            }
        }
    }

    /// <summary>
    /// True for a human racer whose id equals the local player id. On the master client it is also
    /// true for every NPC, so the master client simulates all NPCs.
    /// </summary>
    public bool IsMine {
        get {
            return (!IsNPC && NetworkPlayerId == MultiplayerManager.Instance.LocalPlayerId) || (MultiplayerManager.Instance.IsMasterClient && IsNPC);
        }
    }
    public bool IsNPC {
        get;
        protected set;
    }
    public bool IsSelf {
        get {
            return IsMine && !IsNPC;
        }
    }
    #region AutoControl
    public bool IsAutoControl;
    public int AISettingID;
    private AutoControl autoControlComponent;
    #endregion

    /// <summary>
    /// The last position received from the owner and the MultiplayerManager.Time it belongs to.
    /// FixedUpdate extrapolates a copy's target x from these.
    /// </summary>
    private float lastSyncedTime = 0;
    private float lastSpeed = 0;
    private Vector2 correctPlayerPos = Vector2.zero;

    public float MainSkillMeterValue {
        get {
            if (MainSkillMeter) {
                return MainSkillMeter.FillValue;
            }
            return 0;
        }
        set {
            if (MainSkillMeter) {
                MainSkillMeter.FillValue = value;
            }
        }
    }
    public bool MainSkillMeterIsShow {
        get {
            if (MainSkillMeter) {
                return MainSkillMeter.gameObject.activeInHierarchy;
            }
            return false;
        }
        set {
            if (MainSkillMeter) {
                MainSkillMeter.gameObject.SetActive(value);
            }
        }
    }
    /// <summary>
    /// Moves the character renderers to the UI layer and the Default sorting layer at the given
    /// order, skipping objects named "Board". It then makes the rigidbody kinematic so physics no
    /// longer moves the model while it is shown in UI.
    /// </summary>
    public void SetToUIMode(int sortingOrder) {
        if (charGO) {
            NGUITools.SetLayer(charGO, LayerMask.NameToLayer("UI"));
        }
        SpriteRenderer charGOSpriteRenderer = charGO.GetComponent<SpriteRenderer>();
        if (charGOSpriteRenderer) {
            charGOSpriteRenderer.sortingLayerName = "Default";
            charGOSpriteRenderer.sortingOrder = sortingOrder;
        }
        if (boardGO) {
            SpriteRenderer[] boardGOSpriteRenderers = boardGO.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < boardGOSpriteRenderers.Length; ++i) {
                if (boardGOSpriteRenderers[i].gameObject.name == "Board") {
                    continue;
                }
                boardGOSpriteRenderers[i].gameObject.layer = LayerMask.NameToLayer("UI");
                boardGOSpriteRenderers[i].sortingLayerName = "Default";
                boardGOSpriteRenderers[i].sortingOrder = sortingOrder;
            }
        }
        var tempSorting = charGO.GetComponentsInChildren<RendererSortOrderSetting>(true);
        for (int i = 0; i < tempSorting.Length; ++i) {
            tempSorting[i].SetSortOrder("Default", 0);
        }
        CachedRigidbody.isKinematic = true;
    }

    public void SetToPlayMode() {
        // Swaps in the level-based stats when they exist; otherwise keeps the current attribute.
        // The local racer is then drawn in front: order 1 against 0 for sprites, and 1 against -2
        // for RendererSortOrderSetting.
        Attribute = _levelAttribute ?? Attribute;
        NGUITools.SetLayer(charGO, LayerMask.NameToLayer("Characters"));
        SpriteRenderer charGOSpriteRenderer = charGO.GetComponent<SpriteRenderer>();
        if (charGOSpriteRenderer) {
            charGOSpriteRenderer.sortingLayerName = "Characters";
            charGOSpriteRenderer.sortingOrder = IsSelf ? 1 : 0;
        }
        if (boardGO) {
            SpriteRenderer[] boardGOSpriteRenderers = boardGO.GetComponentsInChildren<SpriteRenderer>(true);
            for (int i = 0; i < boardGOSpriteRenderers.Length; ++i) {
                if (boardGOSpriteRenderers[i].gameObject.name == "Board") {
                    continue;
                }
                boardGOSpriteRenderers[i].gameObject.layer = LayerMask.NameToLayer("Default"); 
                boardGOSpriteRenderers[i].sortingLayerName = "Characters";
                boardGOSpriteRenderers[i].sortingOrder = IsSelf ? 1 : 0;
            }
        }
        var rendererSortes = charGO.GetComponentsInChildren<RendererSortOrderSetting>(true);
        for (int i = 0; i < rendererSortes.Length; ++i) {
            rendererSortes[i].SetSortOrder("Characters", IsSelf ? 1 : -2);
        }
        CachedRigidbody.isKinematic = false;
        // With no parent, localPosition is the world position, so the racer starts at the world
        // origin.
        gameObject.transform.parent = null;
        gameObject.transform.localPosition = Vector3.zero;

        AddColorArrow();

        //已知遊戲中，Char在換PlatformObject內容的時後
        //會刪除判定角色特效的物件，造成角色死亡時
        //在PlatformerCharacter2D的HandleCollisions中出現NullReferenceException
        //所以當進入遊戲內容時，進行重置Char的SetActive
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Creates the head arrow once per instance. The colour index picks the sprite, and indexes
    /// outside 1 to 4 use the same sprite as index 1.
    /// </summary>
    private void AddColorArrow() {
        if (headArrow == null) {
            headArrow = Instantiate(ResourceCenter.Load("Prefabs/SpeedRunning2_new/role_remind")) as GameObject;
            if (headArrow) {
                var spriteRenderer = headArrow.GetComponentInChildren<SpriteRenderer>();
                string spriteName = string.Empty;
                switch (m_colorIndex) {
                case 1:
                    spriteName = "arrowhead4";
                    break;
                case 2:
                    spriteName = "arrowhead1";
                    break;
                case 3:
                    spriteName = "arrowhead2";
                    break;
                case 4:
                    spriteName = "arrowhead3";
                    break;
                default:
                    spriteName = "arrowhead4";
                    break;
                }
                spriteRenderer.sprite = SpriteResourceLoader.GetPlatformColorSprite(spriteName);

                headArrow.transform.parent = transform;
                headArrow.transform.localPosition = Vector3.zero;
                headArrow.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Gives the control a default PlayerAttribute so Attribute is never null before
    /// initialization. Also makes BaseUpdate the first handler in updateAction.
    /// </summary>
    void Awake() {
        character = GetComponent<PlatformerCharacter2D>();

        Attribute = new PlayerAttribute();
        updateAction = BaseUpdate;
        if (OtherPlayerTriggerReceiver) {
            OtherPlayerTriggerReceiver.callBack = OtherPlayerEnter;
        }
        //set skillMeter
        if (MainSkillMeter) {
            MainSkillMeter.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Runs the composed update handlers first. The AutoControl component is created lazily the
    /// first time it is needed and is only enabled while running.
    /// </summary>
    void Update() {
        updateAction();
        if (IsRunning && IsAutoControl) {
            if (!autoControlComponent) {
                autoControlComponent = AutoControl.CreateAutoControl(this);
                if (AISettingID != 0) {
                    autoControlComponent.AIExtraEffectData = DataTableManager.GetData(EnumDataTables.AISettingData, AISettingID) as AIData;
                }
            }
            autoControlComponent.enabled = true;
        }
        else {
            if (autoControlComponent) {
                autoControlComponent.enabled = false;
            }
        }
        if (IsRunning && IsSelf) {
            // Only the local human racer drives background scrolling, in step with its horizontal
            // velocity, and the scrolling stops when that racer is not running.
            UnitySingleton<BackgroundManager>.Instance.ScrollSpeedRateChange(CachedRigidbody.velocity.x * GameSetting.BackGroundMoveSpeedRate);
        }
        else if (IsSelf) {
            UnitySingleton<BackgroundManager>.Instance.ScrollSpeedRateChange(0);
        }
        if (IsMine && IsRunning) {
            CheckChange();
            // For example, with the last sync at 10.0 s, the next forced CorrectPosition is sent
            // at the first frame after 13.0 s. Receiving a correction also resets this timer.
            if (MultiplayerManager.Time - lastSyncedTime > ForceSyncPositionInterval) {
                lastSyncedTime = MultiplayerManager.Time;
                List<KeyValuePair<string, object[]>> callInfo = new List<KeyValuePair<string, object[]>>();
                callInfo.Add(new KeyValuePair<string, object[]>("CorrectPosition", new object[] {
                    transform.position,
                }));
                MultiplayerManager.Instance.CustomCalls(NetworkPlayerId, false, callInfo.ToArray());
            }
        }
    }
    /// <summary>
    /// Sends nothing while the speed is unchanged. When it changes, position and speed are sent
    /// together so that receivers restart their extrapolation from the point where the speed
    /// changed.
    /// </summary>
    private void CheckChange() {
        List<KeyValuePair<string, object[]>> callInfo = null;
        if (lastSpeed != Speed) {
            lastSpeed = Speed;
            if (callInfo == null) {
                callInfo = new List<KeyValuePair<string, object[]>>();
            }
            callInfo.Add(new KeyValuePair<string, object[]>("CorrectPosition", new object[] {
                transform.position,
            }));
            callInfo.Add(new KeyValuePair<string, object[]>("CorrectSpeed", new object[] {
                Speed,
            }));
        }
        if (callInfo != null) {
            MultiplayerManager.Instance.CustomCalls(NetworkPlayerId, false, callInfo.ToArray());
        }
    }
    /// <summary>
    /// Resets the extrapolation origin used in FixedUpdate to the received position and time.
    /// </summary>
    private void CorrectPosition(Vector3 pos, float timeStamp) {
        lastSyncedTime = timeStamp;
        correctPlayerPos = pos;
    }
    /// <summary>
    /// Stores the owner's speed that a copy uses for prediction. The time stamp is not used.
    /// </summary>
    private void CorrectSpeed(float speed, float timeStamp) {
        _speed = speed;
    }

    #region Player WPM
    /// <summary>
    /// An NPC's display name is built from its AI setting id. The npc flag makes the instance owned
    /// by the master client.
    /// </summary>
    public void InitializeNPCInstance(int npcIndex, UInt16 cID, UInt16 pID, int colorIdx, int aiSetting) {
        NetworkPlayerId = npcIndex;
        InitializeInstance(cID, pID, string.Empty, string.Empty, colorIdx, string.Format("NPC LV {0}", aiSetting), aiSetting, true);

    }
    public void InitializePlayerInstance(int playerId, int characterId, int petId, string fbId, string guid, int colorIdx, string playerName) {
        NetworkPlayerId = playerId;
        InitializeInstance((UInt16)characterId, (UInt16)petId, fbId, guid, colorIdx, playerName);
    }
    private void InitializeInstance(UInt16 cID, UInt16 pID, string fbID, string guid, int colorIdx, string pName, int aiSetting = 0, bool npc = false) {
        // Stores identity fields, then builds stats and starts the model loads. IsNPC must be set
        // before IsMine is read below, because IsMine depends on it.
        charID = cID;
        petID = pID;
        playerFBID = fbID;
        playerGUID = guid;
        m_colorIndex = colorIdx;
        playerName = pName;

        AISettingID = aiSetting;
        IsNPC = npc;
        if (IsNPC && MultiplayerManager.Instance.IsMasterClient) {
            IsAutoControl = true;
        }
        Treasure[] equipTreasures = new Treasure[0];
        // A nonzero AI setting takes character, board and treasure levels from AIData. Otherwise
        // everything is level 1 with no treasures.
        if (AISettingID != 0) {
            AIData ai = DataTableManager.GetData(EnumDataTables.AISettingData, AISettingID) as AIData;

            playerCharacter = new Character(charID, (Int32)ai.Human_lv);
            playerSkateboard = new Skateboard(petID, (Int32)ai.Skateboard_LV);
            equipTreasures = new Treasure[] {
                new Treasure(ai.Treasure_ID_1, (Int32)ai.Treasure_LV),
                new Treasure(ai.Treasure_ID_2, (Int32)ai.Treasure_LV),
                new Treasure(ai.Treasure_ID_3, (Int32)ai.Treasure_LV),
            };
        }
        else {
            playerCharacter = new Character(charID, 1);
            playerSkateboard = new Skateboard(petID, 1);
        }
        // Level-based stats are built only for copies not driven here and for NPCs. A copy starts
        // predicting with this speed until a CorrectSpeed arrives.
        if (!IsMine || npc) {
            _levelAttribute = new PlayerAttribute(playerCharacter, playerSkateboard, equipTreasures);
            if (!IsMine) {
                _speed = _levelAttribute.Speed;
            }
        }
        if (playerCharacter != null) {
            charGOLoaded = false;
            // The load completes in a callback, possibly frames later. The racer joins
            // MultiplayerManager's network players once the character model exists, and the board
            // callback also adds it when the board finishes after the character.
            ResourceCenter.LoadAsync("Prefabs/Role/" + playerCharacter.HumanTextureName, delegate(string name, int tag, UnityEngine.Object prefab) {

                if (prefab) {
                    charGO = Instantiate(prefab) as GameObject;

                    charGO.transform.parent = transform;
                    charGO.transform.localPosition = Vector3.zero;
                    charGO.transform.localScale = Vector3.one;
                    character.AddAnimator(charGO);
                    if (charGO) {
                        character.IniSpriteRendererFromChild();
                        MultiplayerManager.Instance.AddToNetworkPlayers(this);
                    }
                    charGOLoaded = true;
                }
                else {
                    Debug.LogError("PlayerControl.loaded prefab is null : " + playerCharacter.HumanTextureName);
                    charGOLoaded = false;
                }
            });
        }
        else {
            Debug.LogError("PlayerControl.playerCharacter is null");
        }

        if (playerSkateboard != null) {

            boardGOLoaded = false;

            ResourceCenter.LoadAsync("Prefabs/Pet/" + playerSkateboard.SkateboardTextureName, delegate(string name, int tag, UnityEngine.Object prefab) {
                if (prefab) {
                    boardGO = Instantiate(prefab) as GameObject;

                    boardGO.transform.parent = transform;
                    boardGO.transform.localPosition = Vector3.zero;
                    boardGO.transform.localScale = Vector3.one;
                    petPOSTrans = boardGO.transform.FindChild("PetPos");
                    character.AddAnimator(boardGO);
                    if (charGO) {
                        character.IniSpriteRendererFromChild();
                        MultiplayerManager.Instance.AddToNetworkPlayers(this);
                    }
                }
                boardGOLoaded = true;
            });
        }
        // Refreshes animator and sprite references right away, before either asynchronous load has
        // finished. The load callbacks refresh them again.
        PlatformerCharacter2D pc = gameObject.GetComponent<PlatformerCharacter2D>();
        if (pc) {
            pc.IniAnimatorFromChild();
            pc.IniSpriteRendererFromChild();
        }
        // Copies and NPCs are tagged OtherPlayer, while the local human racer keeps its tag.
        if (!IsMine || IsNPC) {
            gameObject.tag = "OtherPlayer";
        }
    }
    #endregion

    /// <summary>
    /// Advances time-based buffs and skill charge. The meter shows coins divided by the
    /// requirement, for example 15 / 20 = 0.75. When the requirement is reached and the racer is
    /// alive and not disabled, the count resets and the character skill fires. A requirement of 0
    /// never fires.
    /// </summary>
    private void BaseUpdate() {
        Attribute.UpdateBuff(LastingTypes.Time, Time.deltaTime);
        Attribute.UpdateSkillCharge(SkillChargeTypes.Time, Time.deltaTime);
        MainSkillMeterValue = (float)GainCoinCount / (float)Attribute.CurrentCharacter.CoinChargeRequirement;
        if (Attribute.CurrentCharacter.CoinChargeRequirement > 0
            && GainCoinCount >= Attribute.CurrentCharacter.CoinChargeRequirement && !IsDead && !Attribute.IsDisable) {
            GainCoinCount = 0;
            Attribute.TriggerCharaSkill();
        }
    }

    /// <summary>
    /// While the attack lasts, eases the pet toward the vertical middle of the screen (or 2 units
    /// above its rest spot when there is no main camera). Afterwards it hides the cast effects and
    /// moves the pet back at |vertical velocity| + 4.5 units per second. Once the pet is exactly at
    /// rest, the handler removes itself and ends the animation.
    /// </summary>
    private void PetAttackUpdate() {
        if (Time.time < petAttackEnd)
        {
            if (petPOSTrans)
            {
                Vector3 setto;
                if (Camera.main)
                {
                    setto = petPOSTrans.parent.TransformPoint(petbaseLocalPos);
                    setto.y = Camera.main.ScreenToWorldPoint(new Vector2(0f, Screen.height * .5f)).y;
                }
                else
                {
                    setto = petPOSTrans.parent.TransformPoint(petbaseLocalPos + Vector3.up * 2f);
                }
                petPOSTrans.transform.position = Vector3.Lerp(petPOSTrans.transform.position, setto, petAttackTimer);
                petAttackTimer += Time.deltaTime * 2f;
            }
        }
        else{
            foreach (GameObject effectPet in petCastEffect) {
                if (effectPet) {
                    effectPet.SetActive(false);
                }
            }
            if (petPOSTrans)
            {
                if (petPOSTrans.transform.localPosition == petbaseLocalPos)
                {
                    updateAction -= PetAttackUpdate;
                    character.PetAttack(false);
                }
                else
                {
                    petPOSTrans.transform.localPosition = Vector3.MoveTowards(petPOSTrans.transform.localPosition, petbaseLocalPos,(Mathf.Abs(CachedRigidbody.velocity.y) + 4.5f) * Time.deltaTime);
                }
            }
        }
    }

    void FixedUpdate() {
        if (IsRunning) {
            if (!UnitySingleton<TutorialManager>.Instance.IsInTutorial && !IsMine) {
                // Worked example: a sync at x = 100, t = 10, with speed 8 gives a target x of 104
                // at t = 10.5. A copy at x = 96 gets rate (104 - 96) / 8 * 2 = 2. A copy already
                // at x = 103 gets 0.25, which is clamped up to 1, so copies never slow below the
                // synced speed.
                float trueTimeDifference = MultiplayerManager.Time - lastSyncedTime;
                float posX = correctPlayerPos.x + _speed * trueTimeDifference;
                if (_speed != 0) {
                    posCorrectSpeedRate = Mathf.Clamp((posX - transform.position.x) / _speed * 2, 1f, 3f);
                }
                else {
                    posCorrectSpeedRate = 1;
                }
                float posY = CachedRigidbody.position.y;
                // Copies never sink below the floor: their vertical velocity is zeroed and they
                // are snapped back to GROUND_Y.
                if (posY < GROUND_Y) {
                    posY = GROUND_Y;
                    CachedRigidbody.velocity = new Vector2(CachedRigidbody.velocity.x, 0);
                    CachedRigidbody.position = new Vector2(CachedRigidbody.position.x, posY);
                }
            }
            if (IsNPC) {
                // NPCs that fall below MIN_Y are put back at floor height instead of dying.
                if (CachedRigidbody.position.y < MIN_Y) {
                    CachedRigidbody.velocity = new Vector2(CachedRigidbody.velocity.x, 0);
                    CachedRigidbody.position = new Vector2(CachedRigidbody.position.x, GROUND_Y);
                }
            }
        }
        else if (!IsMine) {
            // A copy that isn't running keeps falling but stops moving sideways.
            CachedRigidbody.velocity = new Vector2(0, CachedRigidbody.velocity.y);
        }
        // Pass all parameters to the character control script.
        if (!startRunning) {
            return;
        }
        // Converts the movement result into buff triggers. Jumps count once each, while the slide
        // trigger accumulates deltaTime for as long as sliding lasts. The jump request is cleared
        // only after it has been passed on, so each Jump() is applied on a single physics step
        // while running.
        PlatformerCharacter2D.MoveTypes jumpType = character.Move(1f, slide, jump);
        switch (jumpType) {
            case PlatformerCharacter2D.MoveTypes.Jump: //jump
                Attribute.UpdateBuffTrigger(BuffTriggerTypes.TriggerJump, 1);
                break;
            case PlatformerCharacter2D.MoveTypes.DoubleJump: //double jump
                Attribute.UpdateBuffTrigger(BuffTriggerTypes.TriggerDoubleJump, 1);
                Attribute.UpdateBuffTrigger(BuffTriggerTypes.DoubleJump, true);
                break;
        }
        if (jumpType == PlatformerCharacter2D.MoveTypes.Slide) {
            Attribute.UpdateBuffTrigger(BuffTriggerTypes.Slide, true);
            Attribute.UpdateBuffTrigger(BuffTriggerTypes.TriggerSlide, Time.deltaTime);
        }
        else {
            Attribute.UpdateBuffTrigger(BuffTriggerTypes.Slide, false);
        }
        jump = false;
    }
    /// <summary>
    /// Resets the extrapolation origin so that a copy does not predict from stale data left before
    /// the run started.
    /// </summary>
    [ContextMenu("StartRunning")]
    public void StartRunning() {
        lastSyncedTime = MultiplayerManager.Time;
        correctPlayerPos = transform.position;
        startRunning = true;
    }
    [ContextMenu("StopRunning")]
    public void StopRunning() {
        // Moving with 0 stops the character. The pending jump flag is passed on unchanged.
        startRunning = false;
        if (character) {
            character.Move(0, false, jump);
        }
    }

    /// <summary>
    /// The owner sends its exact position and velocity before the Jump call, so receivers jump from
    /// the same state.
    /// </summary>
    public void Jump() {
        jump = true;
        if (IsMine) {
            List<KeyValuePair<string, object[]>> callInfo = new List<KeyValuePair<string, object[]>>();
            callInfo.Add(new KeyValuePair<string, object[]>("NetworkPlayerForcedSyncPosition", new object[] {
                transform.position,
                CachedRigidbody.velocity,
            }));
            callInfo.Add(new KeyValuePair<string, object[]>("Jump", new object[] { }));
            MultiplayerManager.Instance.CustomCalls(NetworkPlayerId, false, callInfo.ToArray());
        }
    }
    #region GameInput
    /// <summary>
    /// 符合NGUI用指令
    /// </summary>
    /// <param name="isJump"></param>
    public void Jump(bool isJump) {
        // Disabled racers ignore input. Under ControlConfusion the jump button drives sliding
        // instead, and releasing it ends the slide.
        if (Attribute.IsDisable) {
            return;
        }
        if (!Attribute.ControlConfusion) {
            if (isJump) {
                Jump();
            }
        }
        else {
            SetSlide(isJump);
        }
    }
    public void Slide(bool isSliding) {
        if (Attribute.IsDisable) {
            return;
        }
        // Under ControlConfusion any slide input, press or release, makes the racer jump.
        if (Attribute.ControlConfusion) {
            Jump();
        }
        else {
            SetSlide(isSliding);
        }
    }
    #endregion
    /// <summary>
    /// OnSlideChange runs, and the network message is sent, only when the state actually changes.
    /// The racer then switches between stand and slide colliders, and starting a slide also drops
    /// it through the platform.
    /// </summary>
    private void SetSlide(bool isSliding) {
        if (slide != isSliding) {
            OnSlideChange(isSliding);
        }
        slide = isSliding;
        if (StandCollider) {
            StandCollider.enabled = !slide;
        }
        if (SlideCollider) {
            SlideCollider.enabled = slide;
        }
        if (slide) {
            character.GoDownPlatform();
        }
    }
    /// <summary>
    /// Sets the slide state and sends it. Unlike SetSlide, it does not swap colliders.
    /// </summary>
    public void OnSlideChange(bool isSliding) {
        slide = isSliding;
        if (slide) {
            character.GoDownPlatform();
        }
        if (IsMine) {
            List<KeyValuePair<string, object[]>> callInfo = new List<KeyValuePair<string, object[]>>();
            callInfo.Add(new KeyValuePair<string, object[]>("NetworkPlayerForcedSyncPosition", new object[] {
                transform.position,
                CachedRigidbody.velocity,
            }));
            callInfo.Add(new KeyValuePair<string, object[]>("OnSlideChange", new object[] { isSliding }));
            MultiplayerManager.Instance.CustomCalls(NetworkPlayerId, false, callInfo.ToArray());
        }
    }
    #region 效果相關
    /// <summary>
    /// Called by the attribute when a buff is added or removed. buffIsAdd refers to this buff, and
    /// effectExist says whether any buff of its type is still active. The method updates visuals
    /// and encounter lists, then the persistent effect object, and finally the disabled state.
    /// </summary>
    private void EffectChange(BuffEffect eff, bool buffIsAdd, bool effectExist) {
        if (!UnitySingleton<GameManager>.Instance || !UnitySingleton<GameManager>.Instance.gameIsPlaying) {
            return;    // the effects show in the level (MainLevelControl); the PlayerControlTester scene runs without one
        }
        #region NGUI顯示用
        switch (eff.EffectType) {
        case BuffEffectTypes.Sprint:
            // Sprint and HighSprint share the high-speed screen effect, so ending one hides that
            // effect only when the other is no longer active.
            if (effectExist) {
                character.PlaySpeedBoost();
                WalkingOnAirFloor = true;
                UnitySingleton<GameManager>.Instance.MainLevelControl.ShowHighSpeedEffect(true);
            }
            else {
                character.StopSpeedBoost();
                if (!Attribute.HasBuff(BuffEffectTypes.HighSprint)) {
                    UnitySingleton<GameManager>.Instance.MainLevelControl.ShowHighSpeedEffect(false);
                }
            }
            break;
        case BuffEffectTypes.HighSprint:
            if (effectExist) {
                character.PlayHighSpeedBoost();
                // HighSprint refreshes the squared magnet range without setting HasMagnet. For
                // example, a range of 3 gives MagnetSqrRange 9.
                MagnetSqrRange = Attribute.CurrentMegnetRange * Attribute.CurrentMegnetRange;
                WalkingOnAirFloor = true;
                UnitySingleton<GameManager>.Instance.MainLevelControl.ShowHighSpeedEffect(true);
            }
            else {
                character.StopHighSpeedBoost();
                if (!Attribute.HasBuff(BuffEffectTypes.Sprint)) {
                    UnitySingleton<GameManager>.Instance.MainLevelControl.ShowHighSpeedEffect(false);
                }
            }
            break;
        case BuffEffectTypes.Magnet:
            if (effectExist) {
                character.MagnetStart();
                HasMagnet = true;
                MagnetSqrRange = Attribute.CurrentMegnetRange * Attribute.CurrentMegnetRange;
            }
            else {
                character.MagnetEnd();
                HasMagnet = false;
            }
            break;
        case BuffEffectTypes.Enlarge:
            break;
        case BuffEffectTypes.SpecileBackground:
            if (IsMine) {
                if (buffIsAdd) {
                    UnitySingleton<GameManager>.Instance.MainLevelControl.ShowSkillBackground(Attribute.EffectBackgroundID);
                }
                else {
                    UnitySingleton<GameManager>.Instance.MainLevelControl.HideSkillBackground();
                }
            }
            break;
        case BuffEffectTypes.CreateFollowSkillObject:
            // Each add or remove of a follow-skill object takes a fresh caster id.
            CasterIDStep();
            ShowFollowSkillEffectObject(buffIsAdd, eff, m_lastCasterId, Time.time);
            break;
        case BuffEffectTypes.SpeedBonus:
            break;
        case BuffEffectTypes.EncounterCloneBuff:
            // Adding or removing an encounter buff re-flashes the trigger collider, so a racer
            // already overlapping can be detected again.
            if (buffIsAdd) {
                CloneBuffList.Add(eff);
            }
            else {
                CloneBuffList.Remove(eff);
            }
            if (OtherPlayerTriggerReceiver) {
                OtherPlayerTriggerReceiver.FlashCollider();
            }
            break;
        case BuffEffectTypes.EncounterShiftBuff:
            if (buffIsAdd) {
                ShiftBuffList.Add(eff);
            }
            else {
                ShiftBuffList.Remove(eff);
            }
            if (OtherPlayerTriggerReceiver) {
                OtherPlayerTriggerReceiver.FlashCollider();
            }
            break;
        // Routes a TimeBomb into the list named by its source skill's EffectFollow. The Contains
        // check stops duplicates when an encounter passes the same bomb back.
        case BuffEffectTypes.TimeBomb: {
            Skill skill = eff.Source as Skill;
            if (skill != null) {
                switch (skill.EffectFollow) {
                case ShiftEffect:
                    if (buffIsAdd) {
                        if (!ShiftBuffList.Contains(eff)) {
                            ShiftBuffList.Add(eff);
                        }
                    }
                    else {
                        ShiftBuffList.Remove(eff);
                    }
                    break;
                case CloneEffect:
                    if (buffIsAdd) {
                        if (!CloneBuffList.Contains(eff)) {
                            CloneBuffList.Add(eff);
                        }
                    }
                    else {
                        CloneBuffList.Remove(eff);
                    }
                    break;
                }
            }
        }
            break;
        case BuffEffectTypes.TimeBombExplosion: {
            // The explosion visual plays only when the buff is added, at the racer's current
            // position.
            if (!buffIsAdd) {
                break;
            }
            Skill skill = eff.Source as Skill;
            if (skill != null) {
                GameObject go = UnitySingleton<GameManager>.Instance.MainLevelControl.LoadSkillObject(skill.SkillHitEffect);
                if (go) {
                    go.SetActive(false);
                    go.transform.position = transform.position;
                    go.SetActive(true);
                }
            }
        }
            break;
        }
        #endregion
        #region SpecialEffectProcess
        // When no Sprint or HighSprint remains, the air floor ends. If Enlarge is also gone, a
        // short invincibility flash follows to cover the landing.
        if (!effectExist) {
            switch (eff.EffectType) {
            case BuffEffectTypes.MinMagnet:
                break;
            case BuffEffectTypes.Enlarge:
            case BuffEffectTypes.Sprint:
            case BuffEffectTypes.HighSprint:
                if (!Attribute.HasBuff(BuffEffectTypes.Sprint) && !Attribute.HasBuff(BuffEffectTypes.HighSprint)) {
                    WalkingOnAirFloor = false;
                    if (!Attribute.HasBuff(BuffEffectTypes.Enlarge)) {
                        GetInvincible();
                    }
                }
                break;
            case BuffEffectTypes.Transform:
                break;
            }
        }
        #endregion
        #region GameplayEffectControl
        // One pooled display object per effect prefab name, parented to the racer and animated
        // with it. Later buffs with the same prefab only join its list of requirements.
        if (!string.IsNullOrEmpty(eff.EffectGameObject) && eff.EffectType != BuffEffectTypes.CreateFollowSkillObject) {
            #region 持續性的效果產生
            EffectInfo<GameObject> effSrc = null;
            if (!continueEffect.TryGetValue(eff.EffectGameObject, out effSrc)) {
                if (buffIsAdd) {
                    effSrc = new EffectInfo<GameObject>(eff);
                    effSrc.displayGO = UnitySingleton<GameManager>.Instance.MainLevelControl.EffectPool.GetGameObjectInstance(eff.EffectGameObject);
                    if (effSrc.displayGO) {
                        effSrc.displayGO.transform.parent = transform;
                        effSrc.displayGO.transform.localPosition = Vector3.zero;
                        effSrc.displayGO.transform.localScale = Vector3.one;
                        character.AddAnimator(effSrc.displayGO);
                        Skill skill = eff.Source as Skill;
                        if (skill != null) {
                            switch (skill.EffectFollow) {
                            // For Shift and Clone effects, the visual's collider reports to
                            // OtherPlayerEnter with this racer as CallBackTarget. Touching the
                            // effect then counts as touching the racer.
                            case ShiftEffect:
                            case CloneEffect:
                                Collider2D co2d = effSrc.displayGO.GetComponentInChildren<Collider2D>();
                                if (!co2d) {
                                    break;
                                }
                                TriggerEnter2DReceiver rece = co2d.GetComponentInChildren<TriggerEnter2DReceiver>();
                                if (!rece) {
                                    rece = co2d.gameObject.AddComponent<TriggerEnter2DReceiver>();
                                }
                                rece.CallBackTarget = gameObject;
                                rece.callBack = OtherPlayerEnter;
                                break;
                            }
                        }
                    }
                    continueEffect.Add(eff.EffectGameObject, effSrc);
                }
            }
            else {
                if (buffIsAdd) {
                    effSrc.AddRequire(eff);
                }
                else {
                    // When the last requiring buff is removed, the object is unregistered,
                    // recycled to the pool and detached from the animator and receiver. Pooled
                    // reuse then won't call back into this racer.
                    effSrc.RemoveRequire(eff);
                    if (!effSrc.RequirementExist) {
                        continueEffect.Remove(eff.EffectGameObject);
                        if (effSrc.displayGO) {
                            UnitySingleton<GameManager>.Instance.MainLevelControl.EffectPool.RecycleInstance(effSrc.displayGO);
                            character.RemoveAnimator(effSrc.displayGO);
                            TriggerEnter2DReceiver rece = effSrc.displayGO.GetComponentInChildren<TriggerEnter2DReceiver>();
                            if (rece) {
                                rece.callBack = null;
                                rece.CallBackTarget = null;
                            }
                        }
                    }
                }
            }
            // A BuffObserver on the visual follows the first buff that still requires it.
            if (buffIsAdd && effSrc.displayGO) {
                BuffObserver observer = effSrc.displayGO.GetComponent<BuffObserver>();
                if (observer) {
                    observer.Buff = effSrc.GetFirstRequire();
                }
            }
            #endregion
        }
        #endregion
        // Updates the character's disabled state after every buff change.
        character.DisableState(Attribute.IsDisable);
    }
    /// <summary>
    /// Applies periodic buff ticks to HP. RegHPPercentage scales the level's MaxEnergy rather than
    /// MaxHP.
    /// </summary>
    private void BuffEffectTriggered(BuffEffectTypes effectType, float value) {
        switch (effectType) {
        case BuffEffectTypes.RegenHP:
            HP += value;
            break;
        case BuffEffectTypes.RegHPPercentage:
            HP += UnitySingleton<GameManager>.Instance.MainLevelControl.MaxEnergy * value;
            break;
        case BuffEffectTypes.TimeBombExplosion:
        case BuffEffectTypes.Explosion:
            //使用護盾
            if (Attribute.CurrentShield > 0) {
                // The shield absorbs first. For example, shield 5 and hit 8 leave shield -3 and HP
                // damage 3. Shield 10 and hit 4 leave shield 6 and damage 0, so neither the hurt
                // animation nor the callback runs.
                Attribute.CurrentShield -= value;
                value = Mathf.Max(0, -Attribute.CurrentShield);
            }
            if (value > 0) {
                HP -= value;
                character.Damaged();
                if (PlayerDamageCallback != null) {
                    PlayerDamageCallback(this);
                }
            }
            break;
        case BuffEffectTypes.CommonHPCost:
            HP -= value;
            break;
        }
    }
    #endregion
    #region 道具
    public void GetMagnet() {
        Attribute.GainMagnet();
    }

    public void GetSpeedBoostItem() {
        Attribute.GainSprint();
    }

    public void GetEnlargeItem() {
        Attribute.GainEnlarge();
    }
    public void GainHighSprint() {
        Attribute.GainHighSprint();
    }
    public void GetInvincible() {
        UnitySingleton<GameManager>.Instance.MainLevelControl.TriggerInfinityFloor(true);
        character.Flash(3f);
    }
    #endregion
    /// <summary>
    /// Ignores contacts whose centres are farther apart than the racer's active collider diagonal
    /// plus the target's collider diagonal. For example, 1.5 plus 1.0 means anything beyond 2.5 is
    /// ignored.
    /// </summary>
    public void Bumped(GameObject target) {
        float dis = Vector3.Distance(target.transform.position, transform.position);
        float min = slide ? SlideCollider.bounds.size.magnitude : StandCollider.bounds.size.magnitude;
        if (target.GetComponent<Collider2D>()) {
            min += target.GetComponent<Collider2D>().bounds.size.magnitude;
        }
        if (dis > min) {
            return;
        }
        // The HitObstacle trigger counts even when ObstacleInvincible then blocks the damage.
        Attribute.UpdateBuffTrigger(BuffTriggerTypes.HitObstacle, 1);
        if (Attribute.HasBuff(BuffEffectTypes.ObstacleInvincible)) {
            return;
        }
        float realCostValue = 1f;
        // The damage cost is 1 unless the level has an npc, in which case the formula uses the
        // npc's level and attack against this racer's level and defence. Attribute.Bumped may
        // change the cost through ref and decides the outcome.
        if (UnitySingleton<GameManager>.Instance.MainLevelControl && UnitySingleton<GameManager>.Instance.MainLevelControl.npc != null) {
            realCostValue = GameFormula.DamagValue(
                UnitySingleton<GameManager>.Instance.MainLevelControl.npc.MobLV,
                UnitySingleton<GameManager>.Instance.MainLevelControl.npc.Atk,
                Attribute.CharaLV, (uint)Attribute.Def);
        }
        BumpedResultType result = Attribute.Bumped(ref realCostValue);
        if (result == BumpedResultType.Damage) {
            //使用護盾
            if (Attribute.CurrentShield > 0) {
                // Same shield rule as for explosions: the shield absorbs first and only the
                // overflow reaches HP. Here the hurt animation plays even when the shield absorbs
                // everything.
                Attribute.CurrentShield -= realCostValue;
                realCostValue = Mathf.Max(0, -Attribute.CurrentShield);
            }
            character.Damaged();
            HP -= realCostValue;
            if (PlayerDamageCallback != null) {
                PlayerDamageCallback(this);
            }
        }
        else if (result == BumpedResultType.Destroy || result == BumpedResultType.BumpAway) {
            // Knocks away the obstacle's root: its colliders are disabled and it gets light
            // gravity. It is pushed forward by 6 × the racer's x velocity plus a random upward
            // part of up to 80% of that, and is destroyed after 2 s.
            ObstacleRoot root = target.GetComponent<ObstacleRoot>();
            if (root != null && root.Root != null) {
                GameObject go = root.Root;
                foreach (Collider2D co2d in go.GetComponentsInChildren<Collider2D>(true)) {
                    co2d.enabled = false;
                }
                Rigidbody2D rigid = go.GetComponent<Rigidbody2D>();
                if (rigid == null) {
                    rigid = go.AddComponent<Rigidbody2D>();
                }
                rigid.gravityScale = 0.5f;
                rigid.AddForceAtPosition(new Vector2(CachedRigidbody.velocity.x, UnityEngine.Random.Range(0f, CachedRigidbody.velocity.x * 0.8f)) * 6f, transform.position, ForceMode2D.Impulse);
                Destroy(go, 2f);
            }
        }
    }

    public void Dead(bool reviveAtTop) {
        //stop pet attack animation
        petAttackEnd = 0;
        // Setting petAttackEnd to 0 makes PetAttackUpdate start returning the pet at once.
        // Movement is halted and physics frozen, and buffs cleared on death are removed. Only the
        // owner plays the animation, runs callbacks and sends Dead; elsewhere only the state
        // changes.
        StopRunning();
        isDead = true;
        CachedRigidbody.isKinematic = true;
        Attribute.RemoveBuff_DeadEvent();
        if (IsMine) {
            character.PlayDead();
            if (PlayerDeadCallback != null) {
                PlayerDeadCallback(this, reviveAtTop);
            }
            MultiplayerManager.Instance.CustomCall_Unbuffered(NetworkPlayerId, "Dead", new object[] { reviveAtTop });
        }
    }
    /// <summary>
    /// The owner restores HP to ReviveHP + max HP × ReviveHPRate, for example 20 + 100 × 0.3 = 50,
    /// and sends the respawn point. A copy instead resets its extrapolation origin to the respawn
    /// point so it doesn't jump to an old prediction.
    /// </summary>
    [ContextMenu("Revive")]
    public void Revive(Vector3 respawnPosition) {
        ReviveTimes++;
        character.PlayRevive();
        isDead = false;
        CachedRigidbody.position = respawnPosition;
        CachedRigidbody.isKinematic = false;
        if (IsMine) {
            HP = Attribute.ReviveHP + Attribute.HP * Attribute.ReviveHPRate;
            MultiplayerManager.Instance.CustomCall_Unbuffered(NetworkPlayerId, "Revive", new object[] { respawnPosition });
        }
        else {
            lastSyncedTime = MultiplayerManager.Time;
            correctPlayerPos = CachedRigidbody.position;
        }
    }

    public void OnReviveStartRunning() {
        // Resumes running and background scrolling with an invincibility flash. Only the owner
        // sends the call.
        StartRunning();
        UnitySingleton<BackgroundManager>.Instance.StartScroll();
        GetInvincible();
        if (IsMine) {
            MultiplayerManager.Instance.CustomCall_Unbuffered(NetworkPlayerId, "OnReviveStartRunning");
        }
    }

    /// <summary>
    /// Landing shakes the camera while HasEnlarge is set and clears the double-jump state.
    /// </summary>
    public void JustGround() {
        if (HasEnlarge) {
            UnitySingleton<GameManager>.Instance.MainLevelControl.LevelCamera.Shake();
        }
        Attribute.UpdateBuffTrigger(BuffTriggerTypes.DoubleJump, false);
    }
    public void PetAttack(int attackType) {
        // Needs an enemy in the level and an attack type from 1 to 3. The projectile comes from
        // the effect pool and is aimed at the enemy. A SpeedSynced projectile moves at least 2
        // units per second faster than the racer so it pulls ahead.
        if (UnitySingleton<GameManager>.Instance.MainLevelControl.Enemy == null) {
            return;
        }
        if (attackType < 1 || attackType > 3) {
            return;
        }
        GameObject clone = null;
        if (UnitySingleton<GameManager>.Instance.MainLevelControl.EffectPool) {
            clone = UnitySingleton<GameManager>.Instance.MainLevelControl.EffectPool.GetGameObjectInstance(Attribute.PetAttackEffect[attackType - 1]);
        }
        if (!clone) {
            return;
        }
        Projectile projectileScript = clone.GetComponent<Projectile>();
        if (!projectileScript) {
            projectileScript = clone.AddComponent<Projectile>();
        }
        if (projectileScript.DurationType == DurationTypes.SpeedSynced) {
            projectileScript.moveSpeed = Mathf.Max(projectileScript.moveSpeed, Speed + 2);
        }

        clone.layer = 13;
        projectileScript.intTag = attackType;

        //End position is at the enemy.
        if (petPOSTrans)
        {
            // The cast effects are reset only when the requested one isn't already showing.
            // Repeating the same attack therefore keeps its effect running without flicker.
            if (!petCastEffect[attackType - 1] || !petCastEffect[attackType - 1].activeSelf)
            {
                foreach (GameObject effectPet in petCastEffect)
                {
                    if (effectPet)
                    {
                        effectPet.SetActive(false);
                    }
                }
                if (!petCastEffect[attackType - 1])
                {
                    int i = attackType - 1;
                    petCastEffect[i] = UnitySingleton<GameManager>.Instance.MainLevelControl.EffectPool.GetGameObjectInstance(Attribute.PetCastEffect[i]);
                    if (petCastEffect[i])
                    {
                        Vector3 s = petCastEffect[i].transform.localScale;
                        petCastEffect[i].transform.parent = petPOSTrans;
                        petCastEffect[i].transform.localScale = s;
                        petCastEffect[i].transform.localPosition = Vector3.zero;
                        petCastEffect[i].SetActive(true);
                    }
                }
                else
                {
                    petCastEffect[attackType - 1].SetActive(true);
                }
            }
            projectileScript.StartMove(petPOSTrans.position, UnitySingleton<GameManager>.Instance.MainLevelControl.Enemy, true, UnitySingleton<GameManager>.Instance.MainLevelControl.ProjectileObjectFinished);
        }
        else
        {
            projectileScript.StartMove(transform.position, UnitySingleton<GameManager>.Instance.MainLevelControl.Enemy, true, UnitySingleton<GameManager>.Instance.MainLevelControl.ProjectileObjectFinished);
        }
        // Removing before adding keeps exactly one PetAttackUpdate in updateAction. The lerp
        // restarts only if the previous attack had ended, so back-to-back attacks simply extend
        // the end time by 1 s.
        updateAction -= PetAttackUpdate;
        updateAction += PetAttackUpdate;
        if (petAttackEnd < Time.time) {
            petAttackTimer = 0;
        }
        petAttackEnd = Time.time + 1f;
        character.PetAttack(true);
    }

    public void UpdateBuffer(LastingTypes type, float value) {
        Attribute.UpdateBuff(type, value);
    }

    public void CharaAttack(int attackType) {
        // Shows only the cast effect for this attack type, creating it under the racer on first
        // use. CharaStopAttack hides all of them.
        if (attackType < 1 || attackType > 3) {
            return;
        }
        foreach (GameObject effectPet in charaCastEffect) {
            if (effectPet) {
                effectPet.SetActive(false);
            }
        }
        if (!charaCastEffect[attackType - 1]) {
            int i = attackType - 1;
            charaCastEffect[i] = UnitySingleton<GameManager>.Instance.MainLevelControl.EffectPool.GetGameObjectInstance(Attribute.CharaCastEffect[i]);
            if (charaCastEffect[i]) {
                Vector3 s = charaCastEffect[i].transform.localScale;
                charaCastEffect[i].transform.parent = transform;
                charaCastEffect[i].transform.localScale = s;
                charaCastEffect[i].transform.localPosition = Vector3.zero;
                charaCastEffect[i].SetActive(true);
            }
        }
        else {
            charaCastEffect[attackType - 1].SetActive(true);
        }
    }
    public void CharaStopAttack() {
        foreach (GameObject effectPet in charaCastEffect) {
            if (effectPet) {
                effectPet.SetActive(false);
            }
        }
    }

    public void AuraEffect(Aura aura) {
        _attribute.AddAuraEffect(aura);
    }

    public void ClearAuraEffect(Aura aura) {
        _attribute.RemoveAuraEffect(aura);
    }

    /// <summary>
    /// Advances the counter within this player's id block. Example for player 3: 30042 becomes
    /// 30043, and 39999 wraps to 30000 because (39999 + 1) % 10000 = 0.
    /// </summary>
    private void CasterIDStep() {
        m_lastCasterId = (NetworkPlayerId * CasterIDMask) + ((m_lastCasterId + 1) % CasterIDMask);
    }

    /// <summary>
    /// Runs only on the owner. It takes a fresh caster id and picks a target by move type, with -1
    /// meaning none found and 0 for move types that take no target. It plays the skill locally,
    /// then sends a position sync followed by PlaySkill.
    /// </summary>
    private void OnSkillTrigger(Skill sk) {
        if (!IsMine) {
            return;
        }
        CasterIDStep();
        int target = 0;
        int attacker = NetworkPlayerId;
        switch (sk.SkillMoveType) {
        case SelfProjectile_BumpTarget: {
                //追蹤前面最近玩家/對手
                float posMinDis = float.MaxValue;
                // Chases the nearest opponent that hasn't finished and is level with or ahead of
                // the racer. Opponents behind it are skipped.
                PlayerControl posChase = null;
                foreach (PlayerControl player in MultiplayerManager.NetworkPlayers) {
                    if (player == this) {
                        continue;
                    }
                    if (player.HasReachedGoal) {
                        continue;
                    }
                    if (player.transform.position.x < transform.position.x) {
                        continue;
                    }
                    float dis = Vector3.Distance(player.transform.position, transform.position);
                    if (dis < posMinDis) {
                        posChase = player;
                        posMinDis = dis;
                    }
                }
                target = (posChase == null) ? -1 : posChase.NetworkPlayerId;
            }
            break;
        case SingleProjectile:
        case PlayerTemporaryGlobalBuff: {
                //追蹤最前面的玩家/對手
                PlayerControl leader = null;
                // Picks the opponent farthest along that hasn't finished. Because the search
                // starts at x = 0, opponents at x 0 or less are never picked.
                float leaderX = 0f;
                foreach (PlayerControl peer in MultiplayerManager.NetworkPlayers) {
                    if (peer == this) {
                        continue;
                    }
                    if (peer.HasReachedGoal) {
                        continue;
                    }
                    if (peer.transform.position.x > leaderX) {
                        leader = peer;
                        leaderX = peer.transform.position.x;
                    }
                }
                target = (leader == null) ? -1 : leader.NetworkPlayerId;
            }
            break;
        }
        PlaySkill(sk.ID, transform.position, m_lastCasterId, attacker, target, MultiplayerManager.Time);
        List<KeyValuePair<string, object[]>> callInfo = new List<KeyValuePair<string, object[]>>();
        callInfo.Add(new KeyValuePair<string, object[]>("NetworkPlayerForcedSyncPosition", new object[] {
                transform.position,
                CachedRigidbody.velocity,
                }));
        callInfo.Add(new KeyValuePair<string, object[]>("PlaySkill", new object[] { (int)sk.ID, transform.position, m_lastCasterId, attacker, target }));
        MultiplayerManager.Instance.CustomCalls(NetworkPlayerId, false, callInfo.ToArray());
    }
    /// <summary>
    /// Reuses one Skill object per id with this control as caster. A copy also triggers the skill
    /// in its attribute, passing timeStamp minus now, which is negative when the message arrives
    /// late. The move type then decides what is spawned and where.
    /// </summary>
    private void PlaySkill(int skillID, Vector3 startPosition, int casterID, int attackerID, int targetID, float timeStamp) {
        Skill skill = usedSkill.Find(usedskill => usedskill.ID == skillID);
        if (skill == null) {
            skill = new Skill((UInt16)skillID);
            skill.Caster = this;
            usedSkill.Add(skill);
        }
        m_lastCasterId = casterID;
        if (!IsMine) {
            Attribute.TriggerSkill(skill, timeStamp - MultiplayerManager.Time);
        }
        switch (skill.SkillMoveType) {
        case SelfProjectile:
            if (string.IsNullOrEmpty(skill.SkillGameObject)) {
                break;
            }
            if (!skill.IsFollowEffect) {
                ShowSkillEffectObject(skill, gameObject, m_lastCasterId, timeStamp);
            }
            break;
        case PlayerBuff:
            if (string.IsNullOrEmpty(skill.SkillGameObject)) {
                break;
            }
            if (skill.IsFollowEffect) {
                foreach (PlayerControl player in MultiplayerManager.NetworkPlayers) {
                    if (player == this) {
                        continue;
                    }
                    player.Attribute.AddBuff(skill.GetSkillObjectEffect());
                }
            }
            else {
                foreach (PlayerControl player in MultiplayerManager.NetworkPlayers) {
                    if (player == this) {
                        continue;
                    }
                    ShowSkillEffectObject(skill, player.gameObject, m_lastCasterId, timeStamp);
                }
            }
            break;
        // Every other racer gets the skill's Other-target buffs. Only the instance of this
        // client's own racer also gets the follow buff or the visual.
        case CasterBuff:
            if (string.IsNullOrEmpty(skill.SkillGameObject)) {
                break;
            }
            if (skill.IsFollowEffect) {
                foreach (PlayerControl player in MultiplayerManager.NetworkPlayers) {
                    if (player == this) {
                        continue;
                    }
                    foreach (BuffEffect buff in skill.GetBuffEffect(EffectTargetTypes.Other)) {
                        player.Attribute.AddBuff(buff);
                    }
                    if (player != MultiplayerManager.Instance.MyPlayer) {
                        continue;
                    }
                    player.Attribute.AddBuff(skill.GetSkillObjectEffect());
                }
            }
            else {
                foreach (PlayerControl player in MultiplayerManager.NetworkPlayers) {
                    if (player == this) {
                        continue;
                    }
                    foreach (BuffEffect buff in skill.GetBuffEffect(EffectTargetTypes.Other)) {
                        player.Attribute.AddBuff(buff);
                    }
                    if (player != MultiplayerManager.Instance.MyPlayer) {
                        continue;
                    }
                    ShowSkillEffectObject(skill, player.gameObject, m_lastCasterId, timeStamp);
                }
            }
            break;
        case SelfFull:
            GameObject go = UnitySingleton<GameManager>.Instance.MainLevelControl.LoadSkillObject(skill.SkillGameObject);
            if (go) {
                go.layer = 13;
                go.SetActive(false);
                go.transform.position = transform.position;
                go.SetActive(true);

                SkillCarrier carrier = go.GetComponent<SkillCarrier>();
                if (carrier) {
                    carrier.CarrySkill = skill;
                    carrier.SetSkillCarrierID(m_lastCasterId);
                    LevelControl.AllSkillCarriers.Add(carrier);
                }
            }
            break;
        case SelfProjectile_BumpTarget:
        case CasterProjectile:
        case SingleProjectile:
            GameObject goProjectile = UnitySingleton<GameManager>.Instance.MainLevelControl.LoadSkillObject(skill.SkillGameObject);
            if (goProjectile) {
                goProjectile.layer = 13;
                Projectile projectile = goProjectile.GetComponent<Projectile>();
                PlayerControl target = MultiplayerManager.NetworkPlayers.Find(
                    targetPlayer => targetPlayer.NetworkPlayerId == targetID);
                if (projectile) {
                    projectile.CarrySkill = skill;
                    projectile.SetSkillCarrierID(m_lastCasterId);
                    projectile.SetAttackerID(attackerID);
                    //special data for SpeedSynced Projectile
                    projectile.SetCreationTime(timeStamp);
                    // With no target (id -1 or unknown), a SpeedSynced projectile flies right for
                    // 3 s worth of its speed and is destroyed after 3 s. Any other projectile
                    // travels 10 units and is destroyed after its duration.
                    if (target) {
                        projectile.StartMove(
                            startPosition,
                            target.gameObject,
                            true, 
                            UnitySingleton<GameManager>.Instance.MainLevelControl.OnProjectileFinished);
                    }
                    else if (projectile.DurationType == DurationTypes.SpeedSynced) {
                        GameObject.Destroy(projectile.gameObject, 3f);
                        projectile.StartMove(startPosition,
                           startPosition + Vector3.right * projectile.moveSpeed * 3f,
                           UnitySingleton<GameManager>.Instance.MainLevelControl.OnProjectileFinished);
                    }
                    else {
                        GameObject.Destroy(projectile.gameObject, projectile.duration);
                        projectile.StartMove(startPosition,
                           startPosition + Vector3.right * 10f,
                           UnitySingleton<GameManager>.Instance.MainLevelControl.OnProjectileFinished);
                    }
                    LevelControl.AllSkillCarriers.Add(projectile);
                }
            }
            break;
        case PlayerTemporaryGlobalBuff:
            if (string.IsNullOrEmpty(skill.SkillGameObject)) {
                break;
            }
            PlayerControl targetPlayerControl = MultiplayerManager.NetworkPlayers.Find(
                targetplayer => targetplayer.NetworkPlayerId == targetID);
            if (targetPlayerControl) {
                if (skill.IsFollowEffect) {
                    targetPlayerControl.Attribute.AddBuff(skill.GetSkillObjectEffect());
                }
                else {
                    ShowSkillEffectObject(skill, targetPlayerControl.gameObject, m_lastCasterId, timeStamp);
                }
            }
            break;
        }
    }
    /// <summary>
    /// The key keeps the prefab name hash in the upper 32 bits and the caster hash in the lower 32,
    /// so each prefab and caster pair has one instance. The uint cast stops a negative caster hash
    /// from sign-extending over the upper half.
    /// </summary>
    public void ShowFollowSkillEffectObject(bool isShow, BuffEffect buff, int castID, float timeStamp) {
        if (buff.EffectType != BuffEffectTypes.CreateFollowSkillObject) {
            return;
        }
        #region Key Generate
        long key = 0;
        if(buff.EffectGameObject != null) {
            key = (long)(buff.EffectGameObject.GetHashCode()) << 32;
        }
        if (buff.Source is Skill) {
            Skill sourceSkill = (Skill)buff.Source;
            if (sourceSkill.Caster != null) {
                key |= (uint)(sourceSkill.Caster.GetHashCode());
            }
        }
        #endregion
        #region Find Source
        EffectInfo<SkillObject> effSrc = null;
        // A missing or destroyed instance is recreated only when showing; a hide request with no
        // instance does nothing. The new object is registered as a skill carrier and starts
        // inactive until StartPlay.
        if (!SkillEffectObjects.TryGetValue(key, out effSrc) || !effSrc.displayGO) {
            #region 查不到Instance，未顯示的情況下不能繼續下去
            if (isShow == false) {
                return;
            }
            #endregion
            #region Get From Pool or Load
            GameObject skillObj = UnitySingleton<GameManager>.Instance.MainLevelControl.LoadSkillObject(buff.EffectGameObject);
            if (!skillObj) {
                return;
            }
            #endregion
            #region Get Component
            SkillObject skillComp = skillObj.GetComponent<SkillObject>();
            if (!skillComp) {
                #region Judge Is Buff Effect
                if (buff.EffectType == BuffEffectTypes.CreateFollowSkillObject) {
                    skillComp = skillObj.AddComponent<SkillObject>();
                }
                else {
                    Rigidbody2D rigid = skillObj.GetComponent<Rigidbody2D>();
                    if (!rigid) {
                        rigid = skillObj.AddComponent<Rigidbody2D>();
                        rigid.isKinematic = true;
                    }
                    if(!skillObj.GetComponent<Collider2D>()) {
                        BoxCollider2D collider = skillObj.AddComponent<BoxCollider2D>();
                        Bounds bound = HelpMathTool.GetWorldRenderBound(skillObj);
                        collider.offset = skillObj.transform.InverseTransformPoint(bound.center);
                        collider.size = new Vector2(bound.size.x / skillObj.transform.lossyScale.x, bound.size.y / skillObj.transform.lossyScale.y);
                    }
                    skillComp = skillObj.AddComponent<FunctionalSkillObject>();
                    (skillComp as FunctionalSkillObject).FunctionType = FunctionalSkillObject.FunctionTypes.DestroyObstacle;
                }
                #endregion
            }
            //Add to global destory pool
            SkillCarrier carrier = skillComp.GetComponent<SkillCarrier>();
            if (carrier) {
                carrier.CarrySkill = buff.Source as Skill;
                carrier.SetSkillCarrierID(castID);
                if (carrier is Projectile) {
                    (carrier as Projectile).SetCreationTime(timeStamp);
                }
                LevelControl.AllSkillCarriers.Add(carrier);
            }
            #endregion
            #region Add Instance
            if (effSrc == null) {
                effSrc = new EffectInfo<SkillObject>(buff);
                SkillEffectObjects.Add(key, effSrc);
            }
            effSrc.displayGO = skillComp;
            effSrc.displayGO.gameObject.SetActive(false);
            #endregion
        }
        #endregion
        #region Add or Remove
        // Showing adds this buff as a requirement and hiding removes it. The object plays while
        // any requirement remains, tracking this racer at EffectValue1 along x, with EffectValue2
        // added to the height.
        if (isShow) {
            effSrc.AddRequire(buff);
        }
        else {
            effSrc.RemoveRequire(buff);
        }
        #endregion
        #region Update display GO
        if (effSrc.RequirementExist) {
            effSrc.displayGO.Target = gameObject;
            effSrc.displayGO.TrackingTarget = true;
            effSrc.displayGO.RelativeX = 0f + buff.EffectValue1;
            effSrc.displayGO.transform.position = new Vector3(transform.position.x + buff.EffectValue1, -0.73f + buff.EffectValue2, 1f);
            effSrc.displayGO.CarrySkill = buff.Source as Skill;
            effSrc.displayGO.TargetPlayerID = NetworkPlayerId;
            effSrc.displayGO.StartPlay();
        }
        else {
            effSrc.displayGO.StopPlay();
        }
        #endregion
    }
    /// <summary>
    /// Places the skill object relative to the target racer's x using SkillMoveTypevalue01 and 02.
    /// Deactivating it before the move and reactivating it after makes the object's enable logic
    /// run at its new position.
    /// </summary>
    public void ShowSkillEffectObject(Skill skill, GameObject target, int castID, float timeStamp) {
        GameObject go = UnitySingleton<GameManager>.Instance.MainLevelControl.LoadSkillObject(skill.SkillGameObject);
        if (go) {
            SkillCarrier carrier = go.GetComponent<SkillCarrier>();
            if (carrier) {
                carrier.CarrySkill = skill;
                carrier.SetSkillCarrierID(m_lastCasterId);
                if (carrier is Projectile) {
                    (carrier as Projectile).SetCreationTime(timeStamp);
                }
                LevelControl.AllSkillCarriers.Add(carrier);
            }
            go.SetActive(false);
            go.transform.position = new Vector3(target.transform.position.x + skill.SkillMoveTypevalue01, -0.73f + skill.SkillMoveTypevalue02, 1f);
            go.SetActive(true);
        }
    }
    /// <summary>
    /// Runs on the victim's instance. Unless the victim has finished, it takes the carrier's
    /// Other-target buffs. The hit effect plays for 3 s and the carrier is removed from the list
    /// and destroyed. The attacker's client counts the damage and points its mini camera at the
    /// victim, and the owner forwards the hit.
    /// </summary>
    private void OnSkillCarrierHit(int skillCarrierId, int attackerId, int victimId, float damage) {
        SkillCarrier carrier = LevelControl.AllSkillCarriers.Find(skillCarrier => skillCarrier.ID == skillCarrierId);
        if (carrier) {
            if (!hasReachedGoal) {
                Attribute.AddBuff(carrier.CarrySkill.GetBuffEffect(EffectTargetTypes.Other));
            }
            GameObject go = UnitySingleton<GameManager>.Instance.MainLevelControl.LoadSkillObject(carrier.CarrySkill.SkillHitEffect);
            if (go) {
                go.SetActive(false);
                go.transform.position = transform.position;
                go.SetActive(true);
                Destroy(go, 3f);
            }
            LevelControl.AllSkillCarriers.Remove(carrier);
            Destroy(carrier.gameObject);
        }
        if (!hasReachedGoal && MultiplayerManager.Instance.LocalPlayerId == attackerId) {
            UnitySingleton<GameManager>.Instance.MainLevelControl.CountMyDamageToOthers(damage);
            PlayerControl victim = MultiplayerManager.NetworkPlayers.Find(
                player => player.NetworkPlayerId == victimId);
            if (victim != null) {
                UnitySingleton<GameManager>.Instance.MainLevelControl.SetMiniCamera(victim);
            }
        }
        if (IsMine) {
            MultiplayerManager.Instance.CustomCall_Unbuffered(NetworkPlayerId, "OnSkillCarrierHit", new object[]{
                skillCarrierId,
                attackerId,
                victimId,
                damage,
            });
        }
    }
    public void ReachedGoal() {
        hasReachedGoal = true;
    }
    /// <summary>
    /// Only the owner reports hits. For explosions, the reported damage is what exceeds the shield,
    /// capped at remaining HP. For example, shield 3, hit 10 and HP 5 give min(5, 7) = 5. This
    /// method itself changes neither shield nor HP.
    /// </summary>
    public void HitBySkillCarrier(SkillCarrier skillCarrier) {
        if (!IsMine) {
            return;
        }
        float damage = skillCarrier.CarrySkill.SkillValue01_1;
        if (skillCarrier.CarrySkill.EffectType == BuffEffectTypes.Explosion
            || skillCarrier.CarrySkill.EffectType == BuffEffectTypes.TimeBombExplosion) {
            float remainingShield = Attribute.CurrentShield;
            if (remainingShield > 0f) {
                remainingShield -= skillCarrier.CarrySkill.SkillValue01_1;
                damage = Mathf.Max(0f, -remainingShield);
            }
            if (damage > 0f) {
                damage = Math.Min(this._hp,  damage);
            }
        }
        OnSkillCarrierHit(skillCarrier.ID, skillCarrier.AttackerID, NetworkPlayerId, damage);
    }
    /// <summary>
    /// Applies the skill's Other-target buffs and computes damage with the same shield and HP rule
    /// as HitBySkillCarrier. The attacker's client counts the damage, and the owner sends
    /// HitBySkill_RPC.
    /// </summary>
    public void HitBySkill(Skill skill) {
        if (skill != null) {
            int attackerID = 0;
            if (skill.Caster is PlayerControl) {
                attackerID = (skill.Caster as PlayerControl).NetworkPlayerId;
            }

            Attribute.AddBuff(skill.GetBuffEffect(EffectTargetTypes.Other));
            float damage = skill.SkillValue01_1;
            if (skill.EffectType == BuffEffectTypes.Explosion
                || skill.EffectType == BuffEffectTypes.TimeBombExplosion) {
                float remainingShield = Attribute.CurrentShield;
                if (remainingShield > 0f) {
                    remainingShield -= skill.SkillValue01_1;
                    damage = Mathf.Max(0f, -remainingShield);
                }
                if (damage > 0f) {
                    damage = Math.Min(this._hp, damage);
                }
            }
            if (MultiplayerManager.Instance.LocalPlayerId == attackerID) {
                UnitySingleton<GameManager>.Instance.MainLevelControl.CountMyDamageToOthers(damage);
            }
            if (IsMine) { 
                MultiplayerManager.Instance.CustomCall_Unbuffered(NetworkPlayerId, "HitBySkill_RPC", new object[] {
                    (int)(skill.ID),
                    attackerID,
                    NetworkPlayerId,
                });
            }
        }
    }
    /// <summary>
    /// Rebuilds the skill with the attacker's racer as caster. On the attacker's client it points
    /// the mini camera at the victim, then applies the hit through HitBySkill.
    /// </summary>
    private void HitBySkill_RPC(int ID, int attackerId, int victimId) {
        Skill skill = new Skill((UInt16)ID);
        skill.Caster = MultiplayerManager.NetworkPlayers.Find(player => player.NetworkPlayerId == attackerId);
        if (MultiplayerManager.Instance.LocalPlayerId == attackerId) {
            PlayerControl victim = MultiplayerManager.NetworkPlayers.Find(
                player => player.NetworkPlayerId == victimId);
            if (victim != null) {
                UnitySingleton<GameManager>.Instance.MainLevelControl.SetMiniCamera(victim);
            }
        }
        HitBySkill(skill);
    }
    /// <summary>
    /// Removing before adding keeps a callback registered at most once, even when it is registered
    /// twice.
    /// </summary>
    public void RegisterDamageCallBack(Action<PlayerControl> callback) {
        PlayerDamageCallback -= callback;
        PlayerDamageCallback += callback;
    }
    public void UnregisterDamageCallBack(Action<PlayerControl> callback) {
        PlayerDamageCallback -= callback;
    }
    public void RegisterDeadCallBack(Action<PlayerControl, bool> callback) {
        PlayerDeadCallback -= callback;
        PlayerDeadCallback += callback;
    }
    public void UnregisterDeadCallBack(Action<PlayerControl, bool> callback) {
        PlayerDeadCallback -= callback;
    }

    void OnDestroy() {
        if (Attribute != null) {
            Attribute.UnregeisterEffectChange(EffectChange);
        }
    }

    /// <summary>
    /// In the editor, draws the magnet radius around the collider centre while the magnet is
    /// active.
    /// </summary>
    public void OnDrawGizmos() {
        if (HasMagnet) {
            Gizmos.color = new Color(0, 0, 0.5f, 0.5f);
            Gizmos.DrawSphere(GetComponent<Collider2D>().bounds.center, Attribute.CurrentMegnetRange);
        }
    }

    /// <summary>
    /// Example with bonus 2 and rate 0.5: Value 10 restores (10 + 2) × 1.5 = 18. Percentage 0.1
    /// with max HP 200 restores (20 + 2) × 1.5 = 33. HP goes through its setter, so only the owner
    /// changes.
    /// </summary>
    public void GainENBoost(float baseValue, Energyboost.ValueTypes type) {
        switch (type) {
            case Energyboost.ValueTypes.Value:
                HP += (baseValue + Attribute.HPRestoreBonus) * (1 + Attribute.HPRestoreBonusRate);
                break;
            case Energyboost.ValueTypes.Percentage:
                float value = baseValue * MaxHP;
                HP += (value + Attribute.HPRestoreBonus) * (1 + Attribute.HPRestoreBonusRate);
                break;
        }
    }

    /// <summary>
    /// The skill is kept only if the constructed Skill reports the requested id. UseRandomBoxSkill
    /// consumes it after one use, while the extra item skill stays available.
    /// </summary>
    public void SetRandomBoxSkill(UInt16 skillID) {
        Skill skill = new Skill(skillID);
        if (skill.ID != skillID) {
            return;
        }
        RandomBoxSkill = skill;
        RandomBoxSkill.Caster = this;
    }
    public void UseRandomBoxSkill() {
        if (IsDead || Attribute.IsDisable) {
            return;
        }
        Attribute.TriggerSkill(RandomBoxSkill);
        RandomBoxSkill = null;
    }

    public void SetExtraItemSkill(UInt16 skillID) {
        Skill skill = new Skill(skillID);
        if (skill.ID != skillID) {
            return;
        }
        ExtraItemSkill = skill;
        ExtraItemSkill.Caster = this;
    }
    public void UseExtraItemSkill() {
        if (IsDead || Attribute.IsDisable) {
            return;
        }
        Attribute.TriggerSkill(ExtraItemSkill);
    }

    /// <summary>
    /// Fires only for a valid index whose orb count has reached the requirement, and the count
    /// resets to zero.
    /// </summary>
    public void UsePetSkill(int index) {
        if (index >= 0 && index < Attribute.petSkills.Length
            && GainOrbCounts[index] >= Attribute.PetSkillChargeRequireOrbs) {
            GainOrbCounts[index] = 0;
            Attribute.TriggerSkill(Attribute.petSkills[index]);
        }
    }

    public void UseSkill(UInt16 skillID) {
        Skill skill = new Skill(skillID);
        if (skill.ID != skillID) {
            return;
        }
        Attribute.TriggerSkill(skill);
    }

    /// <summary>
    /// Adds two buffs that last forever, built from custom buff ids with no source.
    /// </summary>
    public void SetInfiniteRevive() {
        Attribute.AddBuff(new BuffEffect(null, (BuffEffectTypes)(uint)CustomBuff.EnragedRevive, false, float.PositiveInfinity, 0f, LastingTypes.Forever, 0f));
        Attribute.AddBuff(new BuffEffect(null, (BuffEffectTypes)(uint)CustomBuff.RevivePlayer, false, 2f, 1f, LastingTypes.Forever, 0f));
    }

    private void OtherPlayerEnter(TriggerEnter2DReceiver receiver, Collider2D collider) {
        // Only the owner of this racer handles contacts. The touching racer is found directly or
        // through an effect visual's CallBackTarget.
        if (collider.gameObject.layer == 10) {
            return;
        }
        if (!IsMine) {
            return;
        }

        PlayerControl player = collider.GetComponent<PlayerControl>();
        if (!player) {
            TriggerEnter2DReceiver playerTri = collider.GetComponent<TriggerEnter2DReceiver>();
            if (playerTri && playerTri.CallBackTarget) {
                player = playerTri.CallBackTarget.GetComponent<PlayerControl>();
            }
        }
        if (player) {
            // Only the racer with the lower id handles a pair. For ids 2 and 5, racer 2 proceeds
            // and racer 5 returns, and touching itself also stops here.
            if (NetworkPlayerId >= player.NetworkPlayerId) {
                return;
            }
            // Nothing happens unless at least one of the two racers carries an encounter buff.
            if (ShiftBuffList.Count == 0 &&
                CloneBuffList.Count == 0 &&
                player.ShiftBuffList.Count == 0 &&
                player.CloneBuffList.Count == 0)
            {
                return;
            }
            double nextAvailableTime;
            if (EncounterPlayerAvailableTime.TryGetValue(player.NetworkPlayerId, out nextAvailableTime)) {
                if (Time.time < nextAvailableTime) {
                    return;
                }
                EncounterPlayerAvailableTime[player.NetworkPlayerId] = Time.time + PlayerEncounterInteval;
            }
            else {
                EncounterPlayerAvailableTime.Add(player.NetworkPlayerId, Time.time + PlayerEncounterInteval);
            }
            Debug.LogWarning("PlayerEncounter");
            // If both racers are owned here, the exchange runs directly; otherwise it is sent as
            // PlayerEncounter.
            if (player.IsMine) {
                PlayerEncounter(player.NetworkPlayerId);
            }
            else {
                MultiplayerManager.Instance.CustomCall_Unbuffered(NetworkPlayerId, "PlayerEncounter", new object[] {player.NetworkPlayerId});
            }
        }
    }
    /// <summary>
    /// Both sides' lists are copied before anything changes, so each racer gets the other's
    /// original set. Shift buffs leave their holders; Clone buffs stay. TimeBomb buffs move as the
    /// same object, and other buffs become their source skill's Other-target buffs.
    /// </summary>
    private void PlayerEncounter(int playerID) {
        PlayerControl player = MultiplayerManager.NetworkPlayers.Find(targetPlayer => targetPlayer.NetworkPlayerId == playerID);
        if (!player) {
            return;
        }
        BuffEffect[] clonedShiftBuffs = ShiftBuffList.ToArray();
        BuffEffect[] clonedCloneBuffs = CloneBuffList.ToArray();
        BuffEffect[] otherShiftBuffs = player.ShiftBuffList.ToArray();
        BuffEffect[] otherCloneBuffs = player.CloneBuffList.ToArray();
        Attribute.RemoveBuff(clonedShiftBuffs);
        player.Attribute.RemoveBuff(otherShiftBuffs);
        PlayerEncounter_BuffProcess(otherShiftBuffs, otherCloneBuffs);
        player.PlayerEncounter_BuffProcess(clonedShiftBuffs, clonedCloneBuffs);
    }
    public void PlayerEncounter_BuffProcess(BuffEffect[] otherShiftBuffs, BuffEffect[] otherCloneBuffs) {
        foreach (BuffEffect buff in otherShiftBuffs) {
            if (buff.EffectType == BuffEffectTypes.TimeBomb) {
                Attribute.AddBuff(buff);
            }
            else {
                Skill skill = buff.Source as Skill;
                if (skill != null) {
                    Attribute.AddBuff(skill.GetBuffEffect(EffectTargetTypes.Other));
                }
            }
        }
        foreach (BuffEffect buff in otherCloneBuffs) {
            if (buff.EffectType == BuffEffectTypes.TimeBomb) {
                Attribute.AddBuff(buff);
            }
            else {
                Skill skill = buff.Source as Skill;
                if (skill != null) {
                    Attribute.AddBuff(skill.GetBuffEffect(EffectTargetTypes.Other));
                }
            }
        }
    }

    /// <summary>
    /// Does nothing after the goal. After 0.5 s the racer revives where it is, or at height 0.7
    /// when reviving at the top. After 1 s more, running resumes.
    /// </summary>
    public void StartRunRevive(bool reviveAtTop) {
        if (hasReachedGoal) {
            return;
        }
        ReviveEffectTime = 0.5f;
        updateAction += ReviveDelay;
        m_respawnPosition = transform.position;
        if (reviveAtTop) {
            m_respawnPosition.y = 0.7f;
        }
    }
    private void ReviveDelay() {
        ReviveEffectTime -= Time.deltaTime;
        if (ReviveEffectTime <= 0) {
            Revive(m_respawnPosition);
            ReviveEffectTime = 1f;
            updateAction -= ReviveDelay;
            updateAction += ReviveUpdate;
        }
    }
    private void ReviveUpdate() {
        ReviveEffectTime -= Time.deltaTime;
        if (ReviveEffectTime <= 0) {
            Revived();
        }
    }
    private void Revived() {
        updateAction -= ReviveUpdate;
        OnReviveStartRunning();
    }

    /// <summary>
    /// Only switches whether AutoControl drives this racer while it is running.
    /// </summary>
    public void GetControlOwnership(bool autoControl = false) {
        IsAutoControl = autoControl;
    }

    /// <summary>
    /// Ignored on the owner. A copy snaps to the sent position and velocity and restarts
    /// extrapolation from there.
    /// </summary>
    public void NetworkPlayerForcedSyncPosition(Vector3 position, Vector2 velocity, float timeStamp) {
        if (IsMine) {
            return;
        }
        lastSyncedTime = timeStamp;
        correctPlayerPos = position;
        transform.position = position;
        CachedRigidbody.velocity = velocity;
    }
}
