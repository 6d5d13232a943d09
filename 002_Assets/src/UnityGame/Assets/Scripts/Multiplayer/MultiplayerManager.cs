/*
 * Runs the online room flow for a multiplayer session: connecting to a lobby server, registering a
 * temporary player, finding or creating a room by name, and then exchanging remote calls with the
 * other room members. Each remote call is serialized with FlatBuffers as a function name, caller
 * id, timestamp and string parameters. Incoming calls are queued, and Update runs each one once
 * the shared clock reaches its timestamp, by reflection on this manager and on the matching player
 * receiver. Lobby callbacks only set flags or queue actions; Update drains them while
 * IsMessageQueueRunning is true. The room creator acts as master: it sets the shared clock,
 * replays buffered calls to each newcomer, decides ranks and starts the game. A connection attempt
 * must finish its steps in order, each with its own timeout, before OnJoinedRoom builds the room
 * UI and creates the local player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Cynelor;
using System.Reflection;
using LinqExtensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Client;
using System.Linq;
using WinRT_Extensions;
using Cynelor.LorviRex;
using FlatBuffers;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.MessageProxies;

public class MultiplayerManager : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Room name searched for and created when no room name is given; UnLockRoom also falls back to
    /// it.
    /// </summary>
    const string RandomGameName = "RandomGame";
    /// <summary>
    /// Name a room is given once its game starts; since room search matches names exactly, a locked
    /// room stops turning up for joiners.
    /// </summary>
    const string LockedGameName = "LockedGame";
    /// <summary>
    /// Game name sent with every room search, creation and join request, alongside the app version.
    /// </summary>
    const string GameName="SpeedRunning2";
    public class PlayerProperties
    {
        public const string CharacterID = "CI";
        public const string PetID = "PI";
        public const string Name = "NM";
        public const string FBID = "FB";
        public const string ColorID = "CL";
        public const string GUID = "ID";
    }
    const string TELEPORT_SOUND_EFFECT = "Sound/sr_room_convey";
    /// <summary>
    /// Prepended to a user-supplied room name, so "abc" is searched and created as "ROOMabc" and
    /// never clashes with the random room name.
    /// </summary>
    const string ROOM_PREFIX = "ROOM";
    #endregion

    #region Instance Propertie
    /// <summary>
    /// Set in Awake; static Time and other callers reach the manager through it.
    /// </summary>
    static MultiplayerManager m_instance = null;
    public static MultiplayerManager Instance { get { return m_instance; } }
    #endregion

    #region Game UIs
    private ChatWindowUI _chatWindowUI;
    /// <summary>
    /// Looks the chat window up on first use and caches it; while the UI manager has none it
    /// returns null and tries again next time. The negation uses Unity's object test, so a
    /// destroyed window is looked up again.
    /// </summary>
    private ChatWindowUI chatWindowUI{
        get{
            if(!_chatWindowUI && UnitySingleton<UIManager>.Instance.ChatWindowUI)
            {
                _chatWindowUI = UnitySingleton<UIManager>.Instance.ChatWindowUI.GetComponent<ChatWindowUI>();
            }
            return _chatWindowUI;
        }
    }

    private MultiplayerRoomUI _multiplayerRoomUI;
    /// <summary>
    /// Same lazy lookup as the chat window, for the room screen holding the player slots and
    /// buttons.
    /// </summary>
    private MultiplayerRoomUI multiplayerRoomUI{
        get{
            if(!_multiplayerRoomUI && UnitySingleton<UIManager>.Instance.MultiplayerRoomUI)
            {
                _multiplayerRoomUI = UnitySingleton<UIManager>.Instance.MultiplayerRoomUI.GetComponent<MultiplayerRoomUI>();
            }
            return _multiplayerRoomUI;
        }
    }
    #endregion

    #region Network Settings
    public string LobbyServerIP = "login.game.example";
    public int LobbyServerPort = 3343;

    /// <summary>
    /// When true, custom calls run locally through HandleNCC instead of being broadcast, and the
    /// room screen and the wait for the master are skipped.
    /// </summary>
    public bool OfflineMode = false;
    #endregion

    #region Network Propertie 屬性列表
    public bool IsConnected
    {
        get
        {
            return lobbySystem.IsConnected;
        }
    }

    /// <summary>
    /// Gate for Update: while false, queued lobby actions and received calls wait. Connecting
    /// clears it just before the room request, and it is set again once the room UI is ready and
    /// after the start level loads.
    /// </summary>
    bool isMessageQueueRunning;
    public bool IsMessageQueueRunning
    {
        get
        {
            return isMessageQueueRunning;
        }
        set
        {
            isMessageQueueRunning = value;
        }
    }

    /// <summary>
    /// Reads 0 until the temporary player registration has produced a local player.
    /// </summary>
    public int LocalPlayerId { get { return lobbySystem.LocalPlayer == null ? 0 : lobbySystem.LocalPlayer.PlayerId; } }

    /// <summary>
    /// Real time at which the shared clock read zero; Time is measured from it.
    /// </summary>
    float timeStampZeroRealTime = 0.0f;
    /// <summary>
    /// Shared session clock in seconds. Setting it moves the zero point so the clock reads the
    /// given value now: setting 0 at real time 100 makes it read 5 at real time 105. Call
    /// timestamps and StartTime are on this clock, and it reads 0 while no instance exists.
    /// </summary>
    public static float Time {
        get {
            if (Instance) {
                return UnityEngine.Time.realtimeSinceStartup - Instance.timeStampZeroRealTime;
            }
            return 0.0f;
        }
        set {
            if (Instance) {
                Instance.timeStampZeroRealTime = UnityEngine.Time.realtimeSinceStartup - value;
            }
        }
    }

    /// <summary>
    /// Master means the local player created its current room; false with no local player or no
    /// room.
    /// </summary>
    public bool IsMasterClient
    {
        get
        {
            return lobbySystem.LocalPlayer != null && lobbySystem.LocalPlayer.CurrentRoom != null && lobbySystem.LocalPlayer.CurrentRoom.CreatorPlayerId == lobbySystem.LocalPlayer.PlayerId;
        }
    }

    /// <summary>
    /// Time on the shared clock at which the run begins, set from the start delay in
    /// OnRoomPropertiesChange.
    /// </summary>
    public float StartTime { get; protected set; }

    public int Background { get; protected set; }

    /// <summary>
    /// Scene indices parsed from the comma list sent with OnStartGame.
    /// </summary>
    public int[] SceneOrder { get; protected set; }
    #endregion

    #region Network Login States
    private Cynelor.LorviRex.Client.LobbySystem lobbySystem = null;
    /// <summary>
    /// Cleared by InitialRoomMessageReceived; a joining non-master waits on it before creating its
    /// own player.
    /// </summary>
    bool isWaittingInitialRoomMessage = false;
    /// <summary>
    /// Received calls waiting until the shared clock reaches their timestamps; locked because lobby
    /// handlers add to it while Update drains it.
    /// </summary>
    private List<NetworkCustomCall> queuedMessage = new List<NetworkCustomCall>();
    bool gameStarted = false;
    /// <summary>
    /// Work posted by lobby handlers (member joined or left, master switched) to run in Update.
    /// </summary>
    private List<Action> networkActionQueue = new List<Action>();
    /// <summary>
    /// Set by a LeaveRoom message or a closed connection, so OnLeftRoom runs in Update instead of
    /// inside the lobby callback.
    /// </summary>
    bool leavingRoom = false;
    /// <summary>
    /// Each waiting flag is raised by a step of Connecting and cleared by
    /// LobbySystem_MessageReceived when a reply with the matching id arrives; the step fails if its
    /// flag is still set at timeout.
    /// </summary>
    bool isWaittingEnterRoomHost = false;
    bool isWaittingHostList = false;
    bool isWaittingEnterLobby = false;
    /// <summary>
    /// Every received call flagged buffered, kept so whichever client is master can replay them to
    /// a player who joins later.
    /// </summary>
    private List<NetworkCustomCall> bufferedNCC = new List<NetworkCustomCall>();
    /// <summary>
    /// Player receivers that also get each custom call whose caller id matches their network id.
    /// </summary>
    private List<ICustomCallReceiver> extraNCCReceiver = new List<ICustomCallReceiver>();
    #endregion

    // The maximum amount of players per room (NOT including NPC)
    public static byte MaxPlayersPerRoom = 4;

    /// <summary>
    /// Background sent with the next start; cycles 1, 2, 3, 4 and back to 1.
    /// </summary>
    int currentBackgroundId = 1;
    /// <summary>
    /// Count of finishers so far in the current run; each new finisher gets the value after the
    /// increment.
    /// </summary>
    int m_rank = 0;
    /// <summary>
    /// Color indices that already reached the goal, so a repeated notice for the same color is
    /// ignored.
    /// </summary>
    List<int> m_rankID = new List<int>();
    #region Instance Variables
    /// <summary>
    /// Static list shared across instances; entries are Unity objects that may be destroyed, which
    /// AddToNetworkPlayers purges.
    /// </summary>
    private static List<PlayerControl> networkPlayers = new List<PlayerControl>();
    public static List<PlayerControl> NetworkPlayers
    {
        get
        {
            return networkPlayers;
        }
    }

    private PlayerControl myPlayer;
    public PlayerControl MyPlayer
    {
        get
        {
            return myPlayer;
        }
    }

    /// <summary>
    /// Room name the player asked for, empty for a random room; cleared once a game starts and read
    /// again by UnLockRoom.
    /// </summary>
    string roomName = string.Empty;
    #endregion

    #region API
    // Use this for initialization
    void Awake() {
        // Creates the lobby client and hooks its events; the handlers only record state or queue
        // work, and Update acts on it.
        m_instance = this;
        lobbySystem = new Cynelor.LorviRex.Client.LobbySystem();
        lobbySystem.MessageReceived += LobbySystem_MessageReceived;
        lobbySystem.BroadcastRoomReceived += LobbySystem_BroadcastRoomReceived;
        lobbySystem.ForwardMessageReceived += LobbySystem_ForwardMessageReceived;
        lobbySystem.RoomMemberInfoChanged += LobbySystem_RoomMemberInfoChanged;
        lobbySystem.Closed += LobbySystem_Closed;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update() {
        // A leave signalled by a lobby event is handled here, on the next frame after it arrives.
        if (leavingRoom) {
            leavingRoom = false;
            OnLeftRoom();
        }

        // Queued actions run before due calls, so membership changes are applied before the calls
        // of that frame.
        if (IsMessageQueueRunning) {
            if (networkActionQueue.Count > 0) {
                lock (networkActionQueue) {
                    foreach (Action ac in networkActionQueue) {
                        // An exception in one action is logged and the remaining actions still
                        // run; the list is emptied afterwards either way.
                        try {
                            ac();
                        }
                        catch (Exception e) {
                            UnitySingleton<DebugManager>.Instance.LogError(e.Message);
                        }
                    }
                    networkActionQueue.Clear();
                }
            }

            if (queuedMessage.Count > 0) {
                lock (queuedMessage) {
                    // Takes every call whose timestamp is at or before the shared clock, keeping
                    // arrival order, and removes them before running them. A call stamped 12.0
                    // while Time reads 11.5 stays queued until a later frame.
                    List<NetworkCustomCall> ncc2Process = queuedMessage.FindAll((ncc) => {
                        return ncc.Timestamp <= MultiplayerManager.Time;
                    }).ToList();
                    queuedMessage.RemoveAll((ncc) => {
                        return ncc.Timestamp <= MultiplayerManager.Time;
                    });
                    foreach(NetworkCustomCall ncc in ncc2Process){
                        HandleNCC(ncc);
                    }
                }
            }
        }
    }
    #endregion

    #region Player Color
    /// <summary>
    /// Full color pool in the order colors are handed out; copied into availableColors on each room
    /// join.
    /// </summary>
    int[] colors = new int[] { (int)PlayerColor.Red, (int)PlayerColor.Yellow, (int)PlayerColor.Green, (int)PlayerColor.Blue };

    /// <summary>
    /// Returns the first color still free, or red when all are taken. With the pool at [Red,
    /// Yellow, Green, Blue] and two players created, the pool is [Green, Blue] and the next player
    /// gets Green.
    /// </summary>
    int GetAvailableColorID() {
        int colorId = (int)PlayerColor.Red;
        if(availableColors.Count > 0)
        {
            colorId = availableColors[0];
        }
        return colorId;
    }

    /// <summary>
    /// Colors not yet claimed by an OnPlayerCreating call; a leaving player's color goes back on
    /// the end. CreateNPC receives this list itself, not a copy.
    /// </summary>
    List<int> availableColors = new List<int>();
    List<int> GetAvailableColorIDs()
    {
        return availableColors;
    }

    // Defines the desired sorting layer (in descending order).
    int[] SortingOrders = new int[] { 3, 3, 2, 2 };
    #endregion

    #region Server side handle

    #region Server Connect/Disconnect
    /// <summary>
    /// Stores the requested name, empty for a random room, and starts the connection steps.
    /// </summary>
    public void ConnectToHost(string roomName)
    {
        this.roomName = roomName;
        StartCoroutine(Connecting());
    }

    void ConnectToServer()
    {
        // BeginConnect is only issued when not connected; Connecting then polls IsConnected until
        // its timeout.
        if (!lobbySystem.IsConnected)
        {
            lobbySystem.BeginConnect(LobbyServerIP, LobbyServerPort);
        }
    }

    /// <summary>
    /// Runs four steps in order, each with a 15 second budget: connect, register a temporary
    /// player, fetch the room list, then join or create the room. Any step still pending at its
    /// timeout calls OnJoinRoomFailed, hides the loading screen and stops.
    /// </summary>
    IEnumerator Connecting()
    {
        float timeOutInterval = 15.0f;
        float timeOut = UnityEngine.Time.realtimeSinceStartup + timeOutInterval;
        SharedMsgUI.Instance.ShowLoading(true);
        if (!lobbySystem.IsConnected)
        {
            ConnectToServer();
            while (UnityEngine.Time.realtimeSinceStartup < timeOut &&
                    !lobbySystem.IsConnected)
            {
                yield return null;
            }

            if (!lobbySystem.IsConnected)
            {
                OnJoinRoomFailed();
                SharedMsgUI.Instance.ShowLoading(false);
                yield break;
            }
        }

        // Registration is skipped when a local player already exists, as on a second room join
        // over the same connection.
        if (lobbySystem.LocalPlayer == null)
        {
            isWaittingEnterLobby = true;
            timeOut = UnityEngine.Time.realtimeSinceStartup + timeOutInterval;
            // The player's quick id serves as username, password and display name of the temporary
            // player.
            lobbySystem.Request(new RegisterTempPlayerRequestProxy()
            {
                Username = UnitySingleton<GameManager>.Instance.PlayerQuickID,
                Password = UnitySingleton<GameManager>.Instance.PlayerQuickID,
                DisplayName = UnitySingleton<GameManager>.Instance.PlayerQuickID
            });
            while (UnityEngine.Time.realtimeSinceStartup < timeOut &&
                    isWaittingEnterLobby)
            {
                yield return null;
            }

            if (isWaittingEnterLobby)
            {
                isWaittingEnterLobby = false;
                OnJoinRoomFailed();
                SharedMsgUI.Instance.ShowLoading(false);
                yield break;
            }
        }

        // Empty name means the shared random room; otherwise the prefixed private name, so "abc"
        // becomes "ROOMabc".
        string actualRoomName = string.IsNullOrEmpty(roomName) ? RandomGameName : ROOM_PREFIX + roomName;
        timeOut = UnityEngine.Time.realtimeSinceStartup + timeOutInterval;
        isWaittingHostList = true;
        // Asks for up to 10 rooms with exactly this name, this game and version, and fewer than
        // MaxPlayersPerRoom members, so full rooms and renamed (locked) rooms are left out.
        lobbySystem.Request(new FetchRoomListRequestProxy()
        {
            GameName = GameName,
            GameVersion = GLOBALCONST.APP_VERSION,
            QuerySize = 10,
            RoomName = actualRoomName,
            RoomNameRegex = string.Empty,
            RoomNameMatchType = StringMatchType.Exact,
            CurrentPlayerNumber = (int)MaxPlayersPerRoom,
            CurrentPlayerNumberOperator=RelationalOperator.LT,
            MaxPlayerNumber = (int)MaxPlayersPerRoom
        });
        while (UnityEngine.Time.realtimeSinceStartup < timeOut &&
                isWaittingHostList){
            yield return null;
        }
        if (isWaittingHostList)
        {
            isWaittingHostList = false;
            OnJoinRoomFailed();
            SharedMsgUI.Instance.ShowLoading(false);
            yield break;
        }

        timeOut = UnityEngine.Time.realtimeSinceStartup + timeOutInterval;
        isWaittingEnterRoomHost = true;
        // With no matching room the client creates one and, as its creator, becomes master.
        int? roomID = lobbySystem.FindRoom();
        // Stops Update from running received calls until OnJoinedRoom_InitUI has the room UI up.
        IsMessageQueueRunning = false;
        if (roomID.HasValue)
        {
            Debug.Log("Join Room:" + actualRoomName);

            // The room name also goes as password, the same value CreateRoom sets.
            lobbySystem.Request(new RequestToJoinRoomRequestProxy()
            {                                             
                RoomId = roomID.Value,
                RoomPassword = actualRoomName,
                GameName = GameName,
                GameVersion = GLOBALCONST.APP_VERSION
            });
        }
        else
        {
            Debug.Log("Create Room:" + actualRoomName);
            lobbySystem.Request(new CreateRoomRequestProxy()
            {             
                GameName = GameName,                
                MaxPlayerNumber = MaxPlayersPerRoom,
                RoomName = actualRoomName,
                RoomPassword = actualRoomName,
                GameVersion = GLOBALCONST.APP_VERSION
            });
        }
        // A reply to either request clears the waiting flag in LobbySystem_MessageReceived.
        while (UnityEngine.Time.realtimeSinceStartup < timeOut &&
                isWaittingEnterRoomHost)
        {
            yield return null;
        }
        if (isWaittingEnterRoomHost)
        {
            isWaittingEnterRoomHost = false;
            OnJoinRoomFailed();
            SharedMsgUI.Instance.ShowLoading(false);
            yield break;
        }
        
        SharedMsgUI.Instance.ShowLoading(false);

        // The master starts the shared clock at zero; others get the master's clock through
        // SyncTimeStamp when they join.
        if (IsMasterClient)
        {
            Time = 0;
        }
        OnJoinedRoom();
    }
    
    /// <summary>
    /// Ends the session state, then leaves the room through the lobby; the LeaveRoom reply leads to
    /// OnLeftRoom in Update, which clears players and UI.
    /// </summary>
    public void Disconnect()
    {
        GameSessionEnd();

        if (lobbySystem.IsConnected && lobbySystem.LocalPlayer != null &&
            lobbySystem.LocalPlayer.CurrentRoom != null)
        {
            lobbySystem.Request(new LeaveRoomRequestProxy());
        }
        else ClearPlayer(); // no room to leave (offline): OnLeftRoom will not come
    }

    /// <summary>
    /// Shows a failure message and disconnects, which also clears players when there is no room to
    /// leave.
    /// </summary>
    void OnCreateRoomFailed()
    {
        SharedMsgUI.Instance.ShowLoading(false);

        string title = DataTableManager.GetString(5068);

        SharedMsgUI.Instance.ShowMsg("Create Room Failed! Please try again later!", title, null);
        Disconnect();
    }

    /// <summary>
    /// Called for each timed-out step of Connecting; logs, hides loading, shows the failure text
    /// and disconnects.
    /// </summary>
    void OnJoinRoomFailed()
    {
        UnitySingleton<DebugManager>.Instance.LogError("OnJoinRoomFailed");
        SharedMsgUI.Instance.ShowLoading(false);

        string title = DataTableManager.GetString(5068);

        SharedMsgUI.Instance.ShowMsg(DataTableManager.GetString(7840), title, null);
        Disconnect();
    }
    #endregion

    #region Scene Change

    /// <summary>
    /// Resets the color pool to all four colors before any OnPlayerCreating for this room is
    /// handled, then builds the room UI.
    /// </summary>
    void OnJoinedRoom()
    {
        availableColors = new List<int>(colors);
        StartCoroutine(OnJoinedRoom_InitUI());
    }

    /// <summary>
    /// Swaps to the lobby UI and turns the call queue on. A non-master then waits up to 30 seconds
    /// for the master's InitialRoomMessageReceived; because the master sends it after the replayed
    /// buffered calls, the other players' OnPlayerCreating calls have claimed their colors before
    /// CreateMyPlayer picks one. On timeout it disconnects without creating a player.
    /// </summary>
    IEnumerator OnJoinedRoom_InitUI()
    {
        SharedMsgUI.Instance.ShowLoading(true);

        yield return StartCoroutine(UnitySingleton<UIManager>.Instance.SwapToLobbyUI_Coroutine());

        yield return null;

        if (!OfflineMode)
        {
            UnitySingleton<UIManager>.Instance.ShowUI(UIType.MultiplayerRoom);
        }

        // From here queued calls, including the master's replay packet, start running in Update.
        IsMessageQueueRunning = true;

        if (!OfflineMode && IsMasterClient)
        {            
            multiplayerRoomUI.EnableStartButton();
        }
        // Kick buttons show only for the master.
        multiplayerRoomUI.ToggleKickOutButton( IsMasterClient);

        if (!OfflineMode && !IsMasterClient)
        {
            SharedMsgUI.Instance.ShowLoading(true);
            isWaittingInitialRoomMessage = true; // Will waitting for master client index the room.
            float timeOut = UnityEngine.Time.realtimeSinceStartup + 30.0f;
            while (isWaittingInitialRoomMessage)
            {
                if (UnityEngine.Time.realtimeSinceStartup > timeOut)
                {
                    SharedMsgUI.Instance.ShowLoading(false);
                    Disconnect();
                    yield break;
                }
                yield return null;
            }
            
        }
      
        CreateMyPlayer();

        SharedMsgUI.Instance.ShowLoadingToMainThread(false);
    }

    /// <summary>
    /// Runs from Update after a LeaveRoom message or a closed connection. Drops every pending and
    /// buffered call and every receiver so nothing from the old room runs later, then clears
    /// players and returns to the main UI.
    /// </summary>
    void OnLeftRoom() {
        Debug.Log("OnLeftRoom");
        extraNCCReceiver.Clear();
        lock (networkActionQueue) {
            networkActionQueue.Clear();
        }
        lock (queuedMessage) {
            queuedMessage.Clear();
        }
        bufferedNCC.Clear();
        ClearPlayer();        
        UnitySingleton<GameManager>.Instance.LeaveRunScene();
        StartCoroutine(OnLeftRoom_InitUI());
    }

    /// <summary>
    /// Destroys each network player object that still exists, empties its room slot and PlayerSpot
    /// entry, then clears the list.
    /// </summary>
    void ClearPlayer()
    {
        foreach (PlayerControl player in NetworkPlayers)
        {
            if (player)
            {
                Destroy(player.gameObject);
            }
            if (multiplayerRoomUI && PlayerSpot.ContainsKey(player.NetworkPlayerId))
            {
                multiplayerRoomUI.ClearSpot(PlayerSpot[player.NetworkPlayerId]);
            }
            PlayerSpot.Remove(player.NetworkPlayerId);
        }
        NetworkPlayers.Clear();
    }

    IEnumerator OnLeftRoom_InitUI()
    {
        SharedMsgUI.Instance.ShowLoading(true);
        yield return StartCoroutine(UnitySingleton<UIManager>.Instance.SwapToCommonUI_Coroutine());
        yield return null;

        SharedMsgUI.Instance.ShowLoading(false);
        UnitySingleton<UIManager>.Instance.ShowUI(UIType.Main);
    }
    #endregion

    #region Create Player Instance And PlayerInfo

    /// <summary>
    /// Broadcasts a buffered OnPlayerCreating so every member, and later joiners through the
    /// master's replay, create this player. The name falls back to the quick id when the account
    /// name is empty; a previous local player object is destroyed first.
    /// </summary>
    void CreateMyPlayer()
    {
        int CharacterID = UnitySingleton<GameManager>.Instance.CurrentCharacter.ID;
        int PetID = UnitySingleton<GameManager>.Instance.CurrentSkateboard.ID;
        string playerName = UnitySingleton<FBManager>.Instance.Username;
        if(string.IsNullOrEmpty(playerName))
        {
            playerName = UnitySingleton<GameManager>.Instance.PlayerQuickID.ToString();
        }
        int colorID = GetAvailableColorID();
        if (myPlayer)
        {
            Destroy(myPlayer.gameObject);
        }
        // Argument order must match OnPlayerCreating: caller id, character, pet, name, color,
        // account id, GUID.
        CustomCall("OnPlayerCreating", true, LocalPlayerId, CharacterID, PetID, playerName, colorID, UnitySingleton<FBManager>.Instance.UserID, UnitySingleton<GameManager>.Instance.PlayerGUID);
    }

    /// <summary>
    /// Master only. For each free color, picks an AI setting by weighted random choice and sends an
    /// unbuffered CreateNPCInstance with ids 10001, 10002 and on; a color for which no setting is
    /// picked gets no NPC.
    /// </summary>
    IEnumerator CreateNPC()
    {
        if (!IsMasterClient) yield break;
        List<int> colorList = GetAvailableColorIDs();
        List<AIData> npcSettings = DataTableManager.GetAllDataOfOneType(EnumDataTables.AISettingData).Cast<AIData>().ToList();
        int npcCount = 1;

        List<int> npcRankLimit = new List<int>();
        foreach (AIData npci in npcSettings)
        {
            // AI_maximum caps how many NPCs may use each setting within one call of this method.
            npcRankLimit.Add((int)npci.AI_maximum);
        }

        float totalRateCount = 0.0f;
        List<ushort> tempIDList = new List<ushort>();
        for (int i = 0; i < npcSettings.Count; i++)
        {
            totalRateCount += npcSettings[i].AI_Chances;
        }

        for(int i = 0; i < colorList.Count; i++)
        {
            int charaID = 0;
            int petID = 0;
            AIData npcSettingData = null;
            // Weighted pick: with chances 50, 30, 20 the total is 100, and a draw of 65 passes the
            // first entry, drops to 15 and lands on the second. An entry whose cap is used up is
            // passed over, so its share falls through to later entries or to no pick.
            float rValue = UnityEngine.Random.Range(0.0f, totalRateCount);
            for(int npci = 0; npci < npcSettings.Count; npci++)
            {
                if(rValue < npcSettings[npci].AI_Chances && npcRankLimit[npci] > 0)
                {
                    npcRankLimit[npci]--;
                    npcSettingData = npcSettings[npci];
                    break;
                }
                rValue -= npcSettings[npci].AI_Chances;
            }

            if(npcSettingData == null)
            {
                continue;
            }

            // Collects the setting's character ids that exist in the character table and picks one
            // at random; if none exist, the table's first character is used.
            tempIDList.Clear();
            if(DataTableManager.ContainData(EnumDataTables.Character, npcSettingData.Human_ID_1))
            {
                tempIDList.Add(npcSettingData.Human_ID_1);
            }
            if (DataTableManager.ContainData(EnumDataTables.Character, npcSettingData.Human_ID_2))
            {
                tempIDList.Add(npcSettingData.Human_ID_2);
            }
            if (DataTableManager.ContainData(EnumDataTables.Character, npcSettingData.Human_ID_3))
            {
                tempIDList.Add(npcSettingData.Human_ID_3);
            }
            if (DataTableManager.ContainData(EnumDataTables.Character, npcSettingData.Human_ID_4))
            {
                tempIDList.Add(npcSettingData.Human_ID_4);
            }
            if (DataTableManager.ContainData(EnumDataTables.Character, npcSettingData.Human_ID_5))
            {
                tempIDList.Add(npcSettingData.Human_ID_5);
            }

            if (tempIDList.Count > 0)
            {
                charaID = tempIDList[UnityEngine.Random.Range(0, tempIDList.Count)];
            }
            else
            {
                charaID = (DataTableManager.GetAllDataOfOneType(EnumDataTables.Character).ElementAt(0) as CharacterData).ID;
            }

            // Same selection for the board, falling back to the first skateboard entry.
            tempIDList.Clear();
            if (DataTableManager.ContainData(EnumDataTables.Skateboard, npcSettingData.Skateboard_ID_1))
            {
                tempIDList.Add(npcSettingData.Skateboard_ID_1);
            }
            if (DataTableManager.ContainData(EnumDataTables.Skateboard, npcSettingData.Skateboard_ID_2))
            {
                tempIDList.Add(npcSettingData.Skateboard_ID_2);
            }
            if (DataTableManager.ContainData(EnumDataTables.Skateboard, npcSettingData.Skateboard_ID_3))
            {
                tempIDList.Add(npcSettingData.Skateboard_ID_3);
            }
            if (DataTableManager.ContainData(EnumDataTables.Skateboard, npcSettingData.Skateboard_ID_4))
            {
                tempIDList.Add(npcSettingData.Skateboard_ID_4);
            }
            if (DataTableManager.ContainData(EnumDataTables.Skateboard, npcSettingData.Skateboard_ID_5))
            {
                tempIDList.Add(npcSettingData.Skateboard_ID_5);
            }

            if (tempIDList.Count > 0)
            {
                petID = tempIDList[UnityEngine.Random.Range(0, tempIDList.Count)];
            }
            else
            {
                petID = (DataTableManager.GetAllDataOfOneType(EnumDataTables.Skateboard).ElementAt(0) as SkateboardData).ID;
            }

            // Unbuffered, so only members present now create the NPC; npcCount advances only for
            // NPCs actually sent.
            CustomCall_Unbuffered("CreateNPCInstance", 10000 + npcCount, charaID, petID, colorList[i], (int)npcSettingData.ID);
            // One NPC is sent per frame.
            yield return null;
            npcCount++;
        }
    }
    /// <summary>
    /// Master only, before the game starts. With fewer than MaxPlayersPerRoom players the master is
    /// asked whether to fill with NPCs; a full room is locked and started at once.
    /// </summary>
    public void OnStartGameButtonClicked()
    {
        if(IsMasterClient && !gameStarted && NetworkPlayers.Count >= 1)
        { 
            if(NetworkPlayers.Count < MaxPlayersPerRoom)
            {
                SharedMsgUI.Instance.ShowMsg(DataTableManager.GetString(7834), DataTableManager.GetString(5068), DataTableManager.GetString(5067), StartGame_AddNPC, StartGame_NoNPC);
            }
            else
            {
                LockRoom();
                StartGame();
                gameStarted = true;
                roomName = string.Empty;// Deny Join Room;
            }

        }
    }

    /// <summary>
    /// Starting without NPCs needs at least two players; with one player this choice does nothing.
    /// </summary>
    void StartGame_NoNPC()
    {
        if (NetworkPlayers.Count <= 1) return;
        LockRoom();
        StartGame();
        gameStarted = true;
        roomName = string.Empty;// Deny Join Room;
    }

    void StartGame_AddNPC()
    {
        StartCoroutine(startgame_addnpc());
    }

    /// <summary>
    /// Marks the game started and locks the room before the NPCs are sent, waits 3 seconds after
    /// the last one, then starts.
    /// </summary>
    IEnumerator startgame_addnpc()
    {
        gameStarted = true;
        LockRoom();
        multiplayerRoomUI.ToggleKickOutButton(false);
        yield return StartCoroutine(CreateNPC());
        yield return new WaitForSeconds(3);
        StartGame();
        roomName = string.Empty;// Deny Join Room;
    }

    public void OnBackButtonClicked()
    {
        // Restores the title music, hides the room and chat screens, then disconnects.
        AudioController.PlayBGM(ResourceCenter.Load("Sound/Music_Title") as AudioClip);
        UnitySingleton<UIManager>.Instance.HideUI(UIType.MultiplayerRoom);
        UnitySingleton<UIManager>.Instance.HideUI(UIType.ChatWindowUI);
        Disconnect();
    }

    #endregion

    #region Game Session
    /// <summary>
    /// Master only. Draws a random scene order and broadcasts OnStartGame with a 13 second delay,
    /// the background id and the order as a comma list, so [3, 1, 2] is sent as "3,1,2".
    /// </summary>
    public void StartGame()
    {
        if (!IsMasterClient) return;
        multiplayerRoomUI.ToggleKickOutButton(false);
        int[] sceneOrder = UnitySingleton<LevelManager>.Instance.InitRandomScene();
        CustomCall_Unbuffered("OnStartGame", 13.0f, currentBackgroundId, string.Join(",", sceneOrder.Select((so) => { return so.ToString(); }).LinqToArray()));
        currentBackgroundId++;
        if (currentBackgroundId > 4)
        {
            currentBackgroundId = 1;
        }
    }

    /// <summary>
    /// Runs on every member from the OnStartGame call: sets StartTime on the shared clock, resets
    /// the ranking and loads the start level.
    /// </summary>
    void OnStartGame(float startAfterTime, int backgroundID, string sceneOrders)
    {
        OnRoomPropertiesChange(startAfterTime, backgroundID, sceneOrders);
        m_rank = 0;
        m_rankID.Clear();
        UnitySingleton<LevelManager>.Instance.ResetBeginScene();
        UnitySingleton<GameManager>.Instance.ChangeToScene(UnitySingleton<GameManager>.Instance.StartLevelName);
        UnitySingleton<ServerRequest>.Instance.EnterLevel();
        gameStarted = true;
    }
    
    /// <summary>
    /// Unity callback after a scene load. When the start level has loaded, players switch to play
    /// mode, the room and chat screens hide and the call queue runs again.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (SceneManager_OLD.IsLastLoadedScene(UnitySingleton<GameManager>.Instance.StartLevelName))
        {
            foreach (PlayerControl player in NetworkPlayers)
            {
                player.SetToPlayMode();
            }
            UnitySingleton<UIManager>.Instance.HideUI(UIType.MultiplayerRoom);
            UnitySingleton<UIManager>.Instance.HideUI(UIType.ChatWindowUI);
            IsMessageQueueRunning = true;
        }
    }
    #endregion

    #region Network State
    /// <summary>
    /// On the master, builds one packet for the new member: a SyncTimeStamp carrying the master's
    /// clock, every buffered call with its original timestamp, and InitialRoomMessageReceived last.
    /// The sync is stamped float.MinValue so it is due at once on any clock. Non-masters do nothing
    /// here.
    /// </summary>
    public void OnPlayerConnected(int playerId)
    {
        if (IsMasterClient) {
            FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
            //create bufferedNCC
            Offset<NetworkCustomCall>[] items = new Offset<NetworkCustomCall>[bufferedNCC.Count + 2];
            items[0] = AddCustomCall_Offset(fbb, LocalPlayerId, false, "SyncTimeStamp", float.MinValue, Time);
            for (int i = 0; i < bufferedNCC.Count; i++) {
                items[i + 1] = AddBufferedCustomCall(fbb, bufferedNCC[i]);
            }
            // Last in the list so the joiner stops waiting only after the replayed calls are in
            // its queue.
            items[items.Length - 1] = AddCustomCall_Offset(fbb, LocalPlayerId, false, "InitialRoomMessageReceived");
            

            var vectorOffset = NetworkCustomCallList.CreateItemsVector(fbb, items);
            NetworkCustomCallList.StartNetworkCustomCallList(fbb);
            NetworkCustomCallList.AddItems(fbb, vectorOffset);
            fbb.Finish(NetworkCustomCallList.EndNetworkCustomCallList(fbb).Value);

            // Sent only to the new member, not broadcast to the room.
            ArraySegment<byte> data = fbb.ToArraySegment();
            lobbySystem.Request(new ForwardMessageRequestProxy()
            {
                TargetPlayerId = playerId,
                Data = data
            });
        }
    }

    /// <summary>
    /// Removes the member's players and receivers, frees its room slot and color, and drops its
    /// pending and buffered calls except OnReachedGoal, so a finish it already made still counts.
    /// </summary>
    public void OnPlayerDisconnected(int playerId)
    {
        UnityEngine.Debug.Log("OnPlayerDisconnected: " + playerId);
        List<PlayerControl> disconnectedPlayers = new List<PlayerControl>(networkPlayers.FindAll((disconnected) => { return disconnected.NetworkPlayerId == playerId; }));
        networkPlayers.RemoveAll((disconnected) => { return disconnected.NetworkPlayerId == playerId; });
        extraNCCReceiver.RemoveAll((disconnected) => { return disconnected.NetworkPlayerId == playerId; });
        if (multiplayerRoomUI && PlayerSpot.ContainsKey(playerId))
        {
            multiplayerRoomUI.ClearSpot(PlayerSpot[playerId]);
        }
        PlayerSpot.Remove(playerId);
        if (chatWindowUI)
        {
            chatWindowUI.RefreshPlayerList();
        }

        foreach(PlayerControl player in disconnectedPlayers)
        {
            // Colors go back on the end of the pool, so the next player may get a different color
            // than the one just freed.
            availableColors.Add(player.ColorIndex);
            Destroy(player.gameObject);
        }

        queuedMessage.RemoveAll((ncc) => { return ncc.CallerId == playerId && ncc.FunctionName != "OnReachedGoal"; });
        bufferedNCC.RemoveAll((ncc) => { return ncc.CallerId == playerId && ncc.FunctionName != "OnReachedGoal"; });
    }

    /// <summary>
    /// Queued by the lobby message handler. A new master before the start gets the start and kick
    /// buttons when the room screen is shown; during a level it takes over AI control.
    /// </summary>
    public void OnMasterClientSwitched()
    {
        UnityEngine.Debug.Log("OnMasterClientSwitched");
        if(!gameStarted){
            if(multiplayerRoomUI.gameObject.activeSelf && IsMasterClient){
                multiplayerRoomUI.EnableStartButton();
                multiplayerRoomUI.ToggleKickOutButton(true);
            }
        }
        if(IsMasterClient && UnitySingleton<GameManager>.Instance.MainLevelControl){
            UnitySingleton<GameManager>.Instance.MainLevelControl.TakeAIControl();
        }
    }

    /// <summary>
    /// Clears the started flag and the chat text; Disconnect calls it first.
    /// </summary>
    void GameSessionEnd()
    {
        gameStarted = false;
        if (chatWindowUI)
        {
            chatWindowUI.ClearChatText();
        }
    }
    #endregion

    #region Reached Goal
    /// <summary>
    /// The master alone announces finishes: it broadcasts directly, while others forward their
    /// color to it, so ranks follow the order in which notices reach the master.
    /// </summary>
    public void ReachedGoal()
    {
        if (IsMasterClient || OfflineMode)
        {
            NoticeMaster_PlayerReachGoal(MyPlayer.ColorIndex);
        }
        else
        {
            CustomCallToMaster("NoticeMaster_PlayerReachGoal", MyPlayer.ColorIndex);
        }
    }

    /// <summary>
    /// Announces an NPC finish directly, without forwarding to the master.
    /// </summary>
    public void NPCReachedGoal(int colorIndex)
    {
        NoticeMaster_PlayerReachGoal(colorIndex);
    }

    /// <summary>
    /// Runs on every member from the master's broadcast; timeStamp is filled by InvokeCustomCall
    /// from the call's timestamp. A color already ranked is ignored, so a repeated notice cannot
    /// take a second rank. When the local player finishes, its score uses that timestamp and it
    /// leaves the stage.
    /// </summary>
    void OnReachedGoal(int colorIndex, float timeStamp)
    {
        if (m_rankID.Contains(colorIndex))
        {
            return;
        }
        m_rankID.Add(colorIndex);
        m_rank++;
        PlayerControl theReachedGoalPlayer = networkPlayers.Find(p => p.ColorIndex == colorIndex);
        if (theReachedGoalPlayer)
        {
            theReachedGoalPlayer.ReachedGoal();
        }
        UnityEngine.Debug.Log("Player " + colorIndex + " is rank " + m_rank);
        UnitySingleton<GameManager>.Instance.MainLevelControl.SetPlayerRank(colorIndex, m_rank);

        if (MyPlayer.ColorIndex == colorIndex)
        {
            UnitySingleton<GameManager>.Instance.MainLevelControl.CalculateFinalScore(timeStamp);
            UnitySingleton<GameManager>.Instance.MainLevelControl.LeaveStage();
        }
    }
    #endregion

    #region PlayerSpot
    /// <summary>
    /// Maps a network player id to its room slot index: 0 for the local player, 1 to 3 for others.
    /// </summary>
    Dictionary<int, int > PlayerSpot = new Dictionary<int, int>();
    #endregion

    #region Add Player To networkPlayers
    /// <summary>
    /// Registers a player for custom calls and, outside the tutorial, seats it in the room UI: the
    /// local player in slot 0, any other in the first slot whose root has no child. Destroyed
    /// entries are purged first; a player already listed is ignored.
    /// </summary>
    public void AddToNetworkPlayers(PlayerControl newPlayer)
    {
        if (networkPlayers == null) return;

        networkPlayers.RemoveAll((p) => { return !p; });

        if (!networkPlayers.Contains(newPlayer))
        {
            if (!extraNCCReceiver.Contains(newPlayer))
            {
                // As a receiver, the player gets calls whose caller id is its network id, in
                // addition to the manager.
                extraNCCReceiver.Add(newPlayer);
            }
            networkPlayers.Add(newPlayer);

            if (!UnitySingleton<TutorialManager>.Instance.IsInTutorial)
            {
                if (newPlayer.NetworkPlayerId == LocalPlayerId)
                {
                    newPlayer.SetToUIMode(SortingOrders[0]);
                    multiplayerRoomUI.PlayerRoots[0].transform.parent.gameObject.SetActive(true);
                    newPlayer.gameObject.transform.parent = multiplayerRoomUI.PlayerRoots[0].transform;
                    multiplayerRoomUI.PlayerNames[0].text = newPlayer.PlayerName;
                    multiplayerRoomUI.PlayerIcons[0].GetDefaultPic();
                    multiplayerRoomUI.PlayerIcons[0].SetFBID(newPlayer.PlayerFBID);
                    multiplayerRoomUI.PlayerGUID[0] = newPlayer.PlayerGUID;
                    multiplayerRoomUI.PlayerNetworkId[0] = newPlayer.NetworkPlayerId;
                    if (!PlayerSpot.ContainsKey(newPlayer.NetworkPlayerId))
                    {
                        PlayerSpot.Add(newPlayer.NetworkPlayerId, 0);
                    }else{
                        PlayerSpot[newPlayer.NetworkPlayerId] = 0;
                    }
                }
                else
                {
                    GameObject foundSpot = null;
                    // Slots 1 to MaxPlayersPerRoom minus 1 hold remote players; a slot is taken
                    // when its root already has a child.
                    for (int i = 1; i < MaxPlayersPerRoom; i++)
                    {
                        if (multiplayerRoomUI.PlayerRoots[i].transform.childCount == 0)
                        {
                            newPlayer.SetToUIMode(SortingOrders[i]);
                            newPlayer.gameObject.transform.parent = multiplayerRoomUI.PlayerRoots[i].transform;
                            multiplayerRoomUI.PlayerNames[i].text = newPlayer.PlayerName;
                            multiplayerRoomUI.PlayerIcons[i].GetDefaultPic();
                            multiplayerRoomUI.PlayerIcons[i].SetFBID(newPlayer.PlayerFBID);
                            multiplayerRoomUI.TempCharacterSprites[i].sprite2D = SpriteResourceLoader.CreateCharacter2DSprite(newPlayer.PlayerCharacter);
                            multiplayerRoomUI.PlayerGUID[i] = newPlayer.PlayerGUID;
                            multiplayerRoomUI.PlayerNetworkId[i] = newPlayer.NetworkPlayerId;
                            foundSpot = multiplayerRoomUI.PlayerRoots[i];
                            if (!PlayerSpot.ContainsKey(newPlayer.NetworkPlayerId))
                            {
                                PlayerSpot.Add(newPlayer.NetworkPlayerId, i);
                            }
                            else
                            {
                                PlayerSpot[newPlayer.NetworkPlayerId] = i;
                            }
                            break;
                        }
                    }
                    // The teleport sound plays only when the slot's container was hidden, which is
                    // the first time that slot is shown.
                    if (foundSpot && !foundSpot.transform.parent.gameObject.activeSelf)
                    {
                        foundSpot.transform.parent.gameObject.SetActive(true);
                        AudioController.PlaySE2D(ResourceCenter.Load(TELEPORT_SOUND_EFFECT) as AudioClip);
                    }
                }
                // Reset after reparenting so the player sits at the slot root at unit scale.
                newPlayer.gameObject.transform.localPosition = Vector3.zero;
                newPlayer.gameObject.transform.localScale = Vector3.one;

                SetPlayerColor(PlayerSpot[newPlayer.NetworkPlayerId], newPlayer.ColorIndex);
                if (chatWindowUI)
                {
                    chatWindowUI.RefreshPlayerList();
                }
            }
        }
    }

    /// <summary>
    /// The second argument is compared with PlayerColor values; an unknown value falls back to the
    /// red sprites.
    /// </summary>
    void SetPlayerColor(int platformIdx, int playerId)
    {
        string baseSpriteName = string.Empty;
        string lampSpriteName = string.Empty;
        switch (playerId)
        {
            case (int)PlayerColor.Red:
                baseSpriteName = "small_base_R";
                lampSpriteName = "lamp_R";
                break;
            case (int)PlayerColor.Yellow:
                baseSpriteName = "small_base_Y";
                lampSpriteName = "lamp_Y";
                break;
            case (int)PlayerColor.Green:
                baseSpriteName = "small_base_G";
                lampSpriteName = "lamp_G";
                break;
            case (int)PlayerColor.Blue:
                baseSpriteName = "small_base_B";
                lampSpriteName = "lamp_B";
                break;
            default:
                baseSpriteName = "small_base_R";
                lampSpriteName = "lamp_R";
                break;
        }
        multiplayerRoomUI.ColorPlatformBases[platformIdx].sprite2D = SpriteResourceLoader.GetPlatformColorSprite(baseSpriteName);
        multiplayerRoomUI.ColorLamps[platformIdx].sprite2D = SpriteResourceLoader.GetPlatformColorSprite(lampSpriteName);
    }
    #endregion

    #region ChatWindow Submit
    /// <summary>
    /// Sends the local player's name, character id and color with the text as a buffered call, so a
    /// later joiner also receives earlier chat through the master's replay. Nothing is sent while
    /// the local player is not in the list.
    /// </summary>
    public void SubmitChatText(string currentMessage)
    {
        PlayerControl selfPlayer = networkPlayers.Find(p => p.NetworkPlayerId == lobbySystem.LocalPlayer.PlayerId);
        if (selfPlayer == null) return;
        string charID = selfPlayer.CharID.ToString();
        string playerName = selfPlayer.PlayerName.ToString();

        CustomCall("OnChatTextSubmit", true, playerName, charID, selfPlayer.ColorIndex, currentMessage);
    }
    /// <summary>
    /// The color is turned into a code index by subtracting one; an index outside ColorCodes leaves
    /// the text uncolored. The room screen's last-chat icon is set from the sender's character id.
    /// </summary>
    void OnChatTextSubmit(string playerName, string charID, int color, string currentMessage)
    {
        string submitString = playerName.ToString() + ":" + currentMessage;
        int colorIdx = color - 1;
        if (colorIdx < ChatWindowUI.ColorCodes.Length && colorIdx >= 0)
        {
            submitString = ChatWindowUI.ColorCodes[colorIdx] + submitString + "[-]";
        }

        if (chatWindowUI)
        {
            chatWindowUI.UpdateTextList(submitString);
        }
        multiplayerRoomUI.lastChatPlayerIcon.spriteName = "icon_status_chara" + charID;
        if (!multiplayerRoomUI.lastChatPlayerIcon.gameObject.activeSelf)
        {
            multiplayerRoomUI.lastChatPlayerIcon.gameObject.SetActive(true);
        }
    }
    #endregion

    #region Instantiate Player Character
    /// <summary>
    /// Creates the NPC on every member from the master's call; only the master marks it
    /// auto-controlled, so its AI runs in one place.
    /// </summary>
    void CreateNPCInstance(int npcIndex, int cID, int pID, int colorIdx, int aiSetting)
    {
        PlayerControl npcPlayer = PlayerControlGenerater.GetNPC();

        if (!npcPlayer)
        {
            return;
        }
        npcPlayer.InitializeNPCInstance(npcIndex, (ushort)cID, (ushort)pID, colorIdx, (int)aiSetting);
        if (IsMasterClient)
        {
            npcPlayer.IsAutoControl = true;
        }
    }

    /// <summary>
    /// Runs on every member from a buffered call. Claims the color in the local pool and creates
    /// the player object, which becomes myPlayer when its GUID is the local one. In the tutorial
    /// the object is parented under the tutorial manager.
    /// </summary>
    void OnPlayerCreating(int callerID, int CharId, int PetId, string playername, int colorID, string fbID, string playerGUID)
    {
        availableColors.Remove(colorID);
        PlayerControl p = PlayerControlGenerater.GetPlayer();
        if (playerGUID == UnitySingleton<GameManager>.Instance.PlayerGUID)
        {
            myPlayer = p;
        }
        

            p.InitializePlayerInstance(callerID, CharId, PetId, fbID, playerGUID, colorID, playername);

        if (UnitySingleton<TutorialManager>.Instance.IsInTutorial)
        {
            p.transform.parent = UnitySingleton<TutorialManager>.Instance.transform;
        }
    }
    #endregion

    #region Properties change
    /// <summary>
    /// Sets StartTime to now plus the delay and parses the comma list, skipping entries that are
    /// not integers: "3,1,2" gives [3, 1, 2], and an empty string gives an empty array.
    /// </summary>
    public void OnRoomPropertiesChange(float startAfterTime, int backgroundID, string sceneOrders) {
        StartTime = Time + startAfterTime;
        Background = backgroundID;
        List<int> scoL = new List<int>();
        foreach (string soS in sceneOrders.Split(',')) {
            int SOvalue;
            if (int.TryParse(soS, out SOvalue)) {
                scoL.Add(SOvalue);
            }
        }
        SceneOrder = scoL.ToArray();
    }
    #endregion

    #region NPC Ranking Notice
    /// <summary>
    /// Broadcast unbuffered, so only members in the room at that moment hear it.
    /// </summary>
    void NoticeMaster_PlayerReachGoal(int colorIdx)
    {
        CustomCall_Unbuffered("OnReachedGoal", colorIdx);
    }
    #endregion

    #region Create Offline Room
    /// <summary>
    /// Offline start: no delay, background 1, empty scene order and a fresh ranking, then the same
    /// join UI path, which in OfflineMode skips the room screen and the wait for the master.
    /// </summary>
    public void CreateOffLineRoom() {
        OnRoomPropertiesChange(0.0f, 1, string.Empty);
        m_rank = 0;
        m_rankID.Clear();
        OnJoinedRoom();
    }
    #endregion

    #region Lock/Unlock Room
    /// <summary>
    /// Renames the room and its password to LockedGameName; room searches match names exactly, so
    /// the room no longer turns up for a joiner's search.
    /// </summary>
    public void LockRoom() {
        lobbySystem.Request(new ChangeRoomSettingsRequestProxy()
        {
            RoomName = LockedGameName,
            RoomPassword = LockedGameName,
            MaxPlayerNumber = MaxPlayersPerRoom
        });
    }

    /// <summary>
    /// Restores the name searches look for, from roomName; once a game has started roomName is
    /// empty, so this gives the random room name.
    /// </summary>
    public void UnLockRoom() {
        string actualRoomName = string.IsNullOrEmpty(roomName) ? RandomGameName : ROOM_PREFIX + roomName;

        lobbySystem.Request(new ChangeRoomSettingsRequestProxy()
        {
            RoomName = actualRoomName,
            RoomPassword = actualRoomName,
            MaxPlayerNumber = MaxPlayersPerRoom
        });
    }
    #endregion

    #region Custom Calls
    /// <summary>
    /// Forwards one call to the room creator only. It is marked buffered, so the receiver keeps it
    /// in bufferedNCC as well as queuing it.
    /// </summary>
    public void CustomCallToMaster(string functionName, params object[] parameters) {
        ArraySegment<byte> data = CreateNCCList(true, lobbySystem.LocalPlayer.PlayerId, new KeyValuePair<string, object[]>(functionName, parameters));
        if (data.Count > 0)
        {
            lobbySystem.Request(new ForwardMessageRequestProxy()
            {
                TargetPlayerId = lobbySystem.LocalPlayer.CurrentRoom.CreatorPlayerId,
                Data = data
            });
        }
    }

    public void CustomCall_Unbuffered(string functionName, params object[] parameters)
    {
        CustomCall(functionName, false, parameters);
    }

    public void CustomCall_Unbuffered(int callerId, string functionName, params object[] parameters)
    {
        CustomCall(callerId, functionName, false, parameters);
    }

    /// <summary>
    /// Calls go out stamped with the current shared clock, so receivers run them when their own
    /// clock reaches that time.
    /// </summary>
    public void CustomCall(string functionName, bool buffered, params object[] parameters) {
        CustomCalls(buffered, new KeyValuePair<string, object[]>(functionName, parameters));
    }

    public void CustomCall(int callerId, string functionName, bool buffered, params object[] parameters)
    {
        CustomCalls(callerId, buffered, new KeyValuePair<string, object[]>(functionName, parameters));
    }

    public void CustomCalls(bool buffederd, params KeyValuePair<string, object[]>[] callInfo)
    {
        CustomCalls(LocalPlayerId, buffederd, callInfo);
    }

    /// <summary>
    /// In OfflineMode each call runs at once through HandleNCC, with parameters turned to strings
    /// as they would be on the network; otherwise all calls go to the room in one broadcast.
    /// Nothing is sent when the packed data is empty.
    /// </summary>
    public void CustomCalls(int callerId, bool buffered, params KeyValuePair<string, object[]>[] callInfo)
    {
        if (callInfo == null || callInfo.Length == 0)
        {
            return;
        }
        if (OfflineMode) {
            foreach (KeyValuePair<string, object[]> nvp in callInfo) {
                HandleNCC(callerId, nvp.Key, Time, nvp.Value.Select((v) => { return v.ToString(); }).LinqToArray());
            }
        }
        else {
            ArraySegment<byte> data = CreateNCCList(buffered, callerId, callInfo);
            if (data.Count > 0)
            {
                lobbySystem.Request(new BroadcastRoomRequestProxy()
                {
                    Data = data
                });
            }
        }
        System.GC.Collect();
    }

    /// <summary>
    /// Packs the calls into one NetworkCustomCallList buffer; returns an empty segment for no
    /// calls, which callers treat as nothing to send. The 512 bytes per call is only a starting
    /// size, since the builder grows.
    /// </summary>
    ArraySegment<byte> CreateNCCList(bool buffered, int callerId, params KeyValuePair<string, object[]>[] callInfo)
    {
        if (callInfo == null || callInfo.Length == 0)
        {
            return new ArraySegment<byte>();
        }
        FlatBufferBuilder fbb = new FlatBufferBuilder(512 * callInfo.Length);
        Offset<NetworkCustomCall>[] items = new Offset<NetworkCustomCall>[callInfo.Length];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = AddCustomCall_Offset(fbb, callerId, buffered, callInfo[i].Key, callInfo[i].Value);
        }

        var vectorOffset = NetworkCustomCallList.CreateItemsVector(fbb, items);
        NetworkCustomCallList.StartNetworkCustomCallList(fbb);
        NetworkCustomCallList.AddItems(fbb, vectorOffset);
        fbb.Finish(NetworkCustomCallList.EndNetworkCustomCallList(fbb).Value);

        return fbb.ToArraySegment();
    }

    Offset<NetworkCustomCall> AddCustomCall_Offset(FlatBufferBuilder fbb, int callerId, bool buffered, string functionName, params object[] parameters)
    {
        // Stamps the call with the current shared clock.
        return AddCustomCall_Offset(fbb, callerId, buffered, functionName, Time, parameters);
    }
    
    /// <summary>
    /// An empty function name yields a zero offset. Parameters become strings, null ones empty
    /// strings; the strings and their vector are built before StartNetworkCustomCall because a
    /// FlatBuffers table cannot contain objects created while it is being built.
    /// </summary>
    Offset<NetworkCustomCall> AddCustomCall_Offset(FlatBufferBuilder fbb, int callerId, bool buffered, string functionName, float timeStamp, params object[] parameters)
    {
        if (string.IsNullOrEmpty(functionName)) return new Offset<NetworkCustomCall>(0);
        StringOffset funcName = fbb.CreateString(functionName);
        VectorOffset param =new VectorOffset();
        if (parameters != null && parameters.Length > 0)
        {
            StringOffset[] paramsStr = new StringOffset[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                paramsStr[i] = fbb.CreateString(parameters[i] != null ? parameters[i].ToString() : string.Empty);
            }
            param = NetworkCustomCall.CreateParamVector(fbb, paramsStr);
        }

        NetworkCustomCall.StartNetworkCustomCall(fbb);
        NetworkCustomCall.AddCallerId(fbb, callerId);
        NetworkCustomCall.AddFunctionName(fbb, funcName);
        NetworkCustomCall.AddBuffered(fbb, buffered);
        NetworkCustomCall.AddTimestamp(fbb, timeStamp);
        if (parameters != null && parameters.Length > 0)
        {
            NetworkCustomCall.AddParam(fbb, param);
        }
        return NetworkCustomCall.EndNetworkCustomCall(fbb);
    }
    #endregion

    #region Client Network Event Handle
    /// <summary>
    /// Room broadcasts and direct forwards carry the same list format and take the same path.
    /// </summary>
    void LobbySystem_BroadcastRoomReceived(object sender, BroadcastRoomEventArgs e)
    {
        NetworkCustomCallList nccList = NetworkCustomCallList.GetRootAsNetworkCustomCallList(e.Data.ToByteBuffer());
        HandleNCCList(nccList);
    }

    void LobbySystem_ForwardMessageReceived(object sender, ForwardMessageEventArgs e)
    {
        NetworkCustomCallList nccList = NetworkCustomCallList.GetRootAsNetworkCustomCallList(e.Data.ToByteBuffer());
        HandleNCCList(nccList);
    }

    /// <summary>
    /// Buffered calls are also kept for later replay; every call goes into the timed queue, and
    /// none run here.
    /// </summary>
    void HandleNCCList(NetworkCustomCallList nccList) {
        for (int i = 0; i < nccList.ItemsLength; i++)
        {
            NetworkCustomCall ncc = nccList.GetItems(i);
            if (ncc.Buffered)
            {
                bufferedNCC.Add(ncc);
            }
            lock (queuedMessage)
            {
                queuedMessage.Add(ncc);
            }
        }
    }

    void HandleNCC(NetworkCustomCall ncc) {
        string[] paramString = new string[ncc.ParamLength];
        for (int j = 0; j < paramString.Length; j++)
        {
            paramString[j] = ncc.GetParam(j);
        }
        HandleNCC(ncc.CallerId, ncc.FunctionName, ncc.Timestamp, paramString);
    }

    /// <summary>
    /// Runs the call on the manager, limited to ManagerCustomCalls, and also on the receiver whose
    /// network id equals the caller id unless the local player owns it. The Equals(null) test
    /// catches a destroyed Unity object.
    /// </summary>
    void HandleNCC(int extraReceiverId, string functionName, float timeStamp, string[] paramString)
    {
        ICustomCallReceiver player = extraNCCReceiver.LinqFirstOrDefault((nccr) => { return nccr.NetworkPlayerId == extraReceiverId && nccr.OwnerPlayerId != LocalPlayerId; });
        InvokeCustomCall(this, functionName, timeStamp, paramString);
        if(player != null && !player.Equals(null))
        {
            InvokeCustomCall(player, functionName, timeStamp, paramString);
        }
    }

    /// <summary>
    /// Replies to the connection steps only clear the matching waiting flag; LeaveRoom and master
    /// switches are deferred to Update.
    /// </summary>
    void LobbySystem_MessageReceived(object sender, LobbyEventArgs e)
    {
        switch (e.MessageId)
        {
            case MessageId.CreateRoom:
            case MessageId.RequestToJoinRoom:
                isWaittingEnterRoomHost = false;
                break;
            case MessageId.RegisterTempPlayer:
                isWaittingEnterLobby = false;
                break;
            case MessageId.FetchRoomList:
                isWaittingHostList = false;
                break;
            case MessageId.LeaveRoom:
                Debug.Log("MessageId.LeaveRoom");
                leavingRoom = true;
                break;
            case MessageId.MasterClientSwitched:
                lock (networkActionQueue) {
                    networkActionQueue.Add(OnMasterClientSwitched);
                }
                break;
        }
    }

    /// <summary>
    /// Member joins and leaves are queued to run in Update; the lambdas capture e, so the player id
    /// is read when the action runs.
    /// </summary>
    void LobbySystem_RoomMemberInfoChanged(object sender, RoomMemberInfoChangedEventArgs e)
    {
        Debug.Log(e.PlayerId + " " + e.EventType);
        lock (networkActionQueue)
        {
            switch (e.EventType)
            {
                case RoomMemberEventType.Joined:
                    networkActionQueue.Add(() => { OnPlayerConnected(e.PlayerId); });
                    break;
                case RoomMemberEventType.Left:
                    networkActionQueue.Add(() => { OnPlayerDisconnected(e.PlayerId); });
                    break;
            }
        }
    }

    /// <summary>
    /// A closed connection is handled like leaving the room.
    /// </summary>
    void LobbySystem_Closed(object sender, EventArgs e)
    {
        Debug.Log("LobbySystem_Closed");
        leavingRoom = true;
    }

    #endregion

    #endregion

    #region Helpers
    private PlayerControl FindPlayer(int id) {
        PlayerControl player = networkPlayers.LinqFirstOrDefault((pc) => { return pc.NetworkPlayerId == id; });
        return player;
    }

    /// <summary>
    /// Only these names may be invoked on the manager from a received call; any other name reaches
    /// player receivers alone.
    /// </summary>
    private static readonly HashSet<string> ManagerCustomCalls = new HashSet<string>()
    {
        "OnPlayerCreating", "CreateNPCInstance", "OnStartGame", "NoticeMaster_PlayerReachGoal",
        "OnReachedGoal", "OnChatTextSubmit", "SyncTimeStamp", "InitialRoomMessageReceived"
    };

    /// <summary>
    /// Finds methods with this name taking exactly the sent parameters, or one more whose last
    /// parameter is a float named timeStamp; the longest wins, so the timestamp version is
    /// preferred. Each string is converted to its parameter type, with Vector2 and Vector3 parsed
    /// here, and a failed conversion leaves the type's default while the call still runs. Example:
    /// OnReachedGoal sent with "2" matches OnReachedGoal(int, float timeStamp) and gets 2 plus the
    /// call's timestamp.
    /// </summary>
    private static void InvokeCustomCall(object targect, string methodName, float timeStamp, params string[] paramString)
    {
        if (targect == null || targect.Equals(null)) return;
        if (targect is MultiplayerManager && !ManagerCustomCalls.Contains(methodName)) return;
        Type targetType = targect.GetType();
        MethodInfo[] methodInfos = targetType.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where((minfo) => { return minfo.Name == methodName; }).LinqToArray();
        int pc = paramString == null ? 0 : paramString.Length;
        // Using all but last param (i.e. timeStamp) to find method so the method can have ommited parameters
        //Search method with same number of params first
        List<MethodInfo> hasPram = new List<MethodInfo>();
        for (int i = 0; i < methodInfos.Length; i++)
        {
            ParameterInfo[] param = methodInfos[i].GetParameters();
            if (param.Length == pc || (param.Length == pc + 1 && param[param.Length - 1].ParameterType == typeof(float) && param[param.Length - 1].Name == "timeStamp"))
            {
                hasPram.Add(methodInfos[i]);
            }
        }
        if (hasPram.Count > 0)
        {
            //order by the number of parameters Descending
            hasPram.Sort((m1, m2) =>
            {
                return -m1.GetParameters().Length.CompareTo(m2.GetParameters().Length);
            });
            MethodInfo selectedMethodInfo = hasPram[0];
            ParameterInfo[] selectedParameterInfos = selectedMethodInfo.GetParameters();
            object[] filledParam = new object[selectedParameterInfos.Length];
            for (int i = 0; i < pc; i++)
            {
                try
                {
                    if (selectedParameterInfos[i].ParameterType == typeof(Vector3))
                    {
                        filledParam[i] = ChangeType_Vector3(paramString[i]);
                    }
                    else if (selectedParameterInfos[i].ParameterType == typeof(Vector2))
                    {
                        filledParam[i] = ChangeType_Vector2(paramString[i]);
                    }
                    else
                    {
                        filledParam[i] = Convert.ChangeType(paramString[i], selectedParameterInfos[i].ParameterType);
                    }
                }
                catch
                {
                    UnityEngine.Debug.Log("Value " + paramString[i]);
                    UnityEngine.Debug.Log("Type " + selectedParameterInfos[i].ParameterType);
                    if (selectedParameterInfos[i].ParameterType.IsValueType())
                    {
                        filledParam[i] = Activator.CreateInstance(selectedParameterInfos[i].ParameterType);
                    }
                    else
                    {
                        filledParam[i] = null;
                    }
                }
            }
            //assign timeStamp to last parameter of the called method
            if (filledParam.Length > pc)
            {
                filledParam[filledParam.Length - 1] = timeStamp;
            }
            try
            {
                // Exceptions from the invoked method are logged, not rethrown, so the rest of the
                // queue still runs.
                selectedMethodInfo.Invoke(targect, filledParam);
            }
            catch(Exception exce)
            {
                UnitySingleton<DebugManager>.Instance.LogError(exce.Message);
            }
        }
    }

    /// <summary>
    /// Accepts the "(x, y, z)" text Vector3.ToString produces: parentheses are trimmed and parts
    /// split on commas. Fewer than three parts give zero, and a part that does not parse leaves
    /// that axis at 0.
    /// </summary>
    static Vector3 ChangeType_Vector3(string value)
    {
        Vector3 result = Vector3.zero;
        string[] axis = value.Trim('(', ')').Split(',');
        if (axis.Length < 3) return result;
        float axisValue;
        for (int i = 0; i < 3; i++)
        {
            if (float.TryParse(axis[i], out axisValue))
            {
                result[i] = axisValue;
            }
        }
        return result;
    }

    /// <summary>
    /// Same parsing for two components.
    /// </summary>
    static Vector2 ChangeType_Vector2(string value)
    {
        Vector2 result = Vector2.zero;
        string[] axis = value.Trim('(', ')').Split(',');
        if (axis.Length < 2) return result;
        float axisValue;
        for (int i = 0; i < 2; i++)
        {
            if (float.TryParse(axis[i], out axisValue))
            {
                result[i] = axisValue;
            }
        }
        return result;
    }
    #endregion

    /// <summary>
    /// Copies a received buffered call into the newcomer's builder, since a table cannot be reused
    /// across buffers; the original caller id and timestamp are kept.
    /// </summary>
    static Offset<NetworkCustomCall> AddBufferedCustomCall(FlatBufferBuilder fbb, NetworkCustomCall ncc)
    {
        StringOffset funcName = fbb.CreateString(ncc.FunctionName);
        StringOffset[] param = new StringOffset[ncc.ParamLength];
        for (int j = 0; j < ncc.ParamLength; j++)
        {
            param[j] = fbb.CreateString(ncc.GetParam(j));
        }
        var paramOffset = NetworkCustomCall.CreateParamVector(fbb, param);
        NetworkCustomCall.StartNetworkCustomCall(fbb);
        NetworkCustomCall.AddFunctionName(fbb, funcName);
        NetworkCustomCall.AddParam(fbb, paramOffset);
        NetworkCustomCall.AddBuffered(fbb, true);
        NetworkCustomCall.AddCallerId(fbb, ncc.CallerId);
        NetworkCustomCall.AddTimestamp(fbb, ncc.Timestamp);
        return NetworkCustomCall.EndNetworkCustomCall(fbb);
    }

    void OnApplicationQuit()
    {
        lobbySystem.Close();
    }

    /// <summary>
    /// Sent last in the master's join packet; ends the wait in OnJoinedRoom_InitUI.
    /// </summary>
    void InitialRoomMessageReceived()
    {
        isWaittingInitialRoomMessage = false;
    }

    /// <summary>
    /// Runs first from the master's join packet and sets the local clock to the master's clock at
    /// send time.
    /// </summary>
    void SyncTimeStamp(float timeStamp)
    {
        Time = timeStamp;
    }

    /// <summary>
    /// Only the master sends the kick request.
    /// </summary>
    public void KickOutPlayer(int playerId)
    {
        if (IsMasterClient)
        {
            lobbySystem.Request(new KickOutMemberRequestProxy()
            {
                PlayerId = playerId
            });
        }
    }
}
