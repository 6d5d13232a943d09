using System;
using System.Collections.Generic;
using Cynelor.Treenet.Interface;
using UnityEngine;
using Random = UnityEngine.Random;

public class ServerRequest : UnitySingleton<ServerRequest>, IConnectionObserver
{
    #region  Enum & Fields

    float _idleTime;
    //  最大的等待時間
    public float MaxIdleTime = 30f;

    bool RemainMsg { get { return _queue.Count > 0 || _readyCmd != null; } }
    Queue<INetCmd> _queue = new Queue<INetCmd>();
    INetCmd _readyCmd;

    /// <summary>
    /// 已取得連線狀況
    /// </summary>
    public bool IsConnected { get; private set; }

    /// <summary>
    /// 需連線
    /// </summary>
    public bool NeedRetry { get; private set; }

    /// <summary>
    /// 可進行下一次通訊
    /// </summary>
    public bool CanSendNext { get; private set; }

    /// <summary>
    /// 目前進入關卡中
    /// </summary>
    private bool m_IsEnteringLevel = false;
    public static bool StrengthenAttributeLock = false;
    private float StrengthenAttributeTimeOut = 0;

    /// <summary>
    /// 用戶資訊資料
    /// </summary>
    private List<UserInfoData> _cachUserInfoData = new List<UserInfoData>();

    #endregion

    #region  SendMessage

    public void SendToServer(Dictionary<string, object> jsonDictionary)
    {
        _queue.Enqueue(new JSonCmd(jsonDictionary.ToJson()));
    }

    #endregion

    #region MonoBehavior Functions

    void CheckIdleTime()
    {
        if (_queue.Count == 0)
        {
            if (_idleTime < MaxIdleTime)
            {
                _idleTime += Time.deltaTime;
            }
            else
            {
                _idleTime = 0f;
                NeedRetry = true;
                TreenetService.Instance.DisConnect();
            }
        }
    }

    void Start()
    {
        
        var config = new Cynelor.Treenet.ClientConfig
        {
            Address = TreenetService.Instance.Address,
            Port = TreenetService.Instance.Port,
            BufferSize = TreenetService.Instance.BufferSize
        };

        TreenetService.Instance.Setup(config);
        TreenetService.Instance.Register(this);
        TreenetService.Instance.Register(new JsonResultDispatcher());

        NeedRetry = true;
        CanSendNext = true;
    }

    void Update()
    {
        if (RemainMsg)
        {
            if (!IsConnected)
            {
                if (NeedRetry)
                {
                    NeedRetry = false;
                    TreenetService.Instance.Connect();
                    SharedMsgUI.Instance.ShowLoading(true);
                }
            }
            else
            {
                if (CanSendNext)
                {
                    _readyCmd = _readyCmd ?? _queue.Dequeue();
                    TreenetService.Instance.Send(_readyCmd);
                    CanSendNext = false;
                    SharedMsgUI.Instance.ShowLoading(true);
                }
            }
        }
        else
        {
            CheckIdleTime();
        }
    }

    void CheckResend()
    {
        if (!CanSendNext || _readyCmd == null) return;
        
        TreenetService.Instance.Send(_readyCmd);
        CanSendNext = false;
    }

    #endregion

    #region  Editor

    void EditorLogError(string text)
    {
#if UNITY_EDITOR
        Debug.LogError(text);
#endif
    }

    #endregion

    #region  Login

    public void GuestLogin()
    {
        GameManager.Instance.InitClientLoginTime(DateTime.Now);

        string guid = PlayerPrefs.GetString("token-guest");
        string access = PlayerPrefs.GetString("token-access");

        if (GLOBALCONST.IsTestAccount)
        {
            guid = "TEST_ACCOUNT_GUID";
        }

        int fileversion = PlayerPrefs.GetInt("fver", 0);

        string CMD_KEY = "login";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
            new Dictionary<string, object>()
            {
                {"guid", guid},
                {"access", access},
                {"token", string.Empty},
                {"dtype", "google"},
                {"dmodel", SystemInfo.deviceModel},
                {"dosver", SystemInfo.operatingSystem},
                {"language", "taiwan"},
                {"aver", GLOBALCONST.APP_VERSION},
                {"fver", fileversion},
                });
        SendToServer(jsonDictionary);
    }

    public void LJSDKLogin(string userId, string channel, string token, string productCode)
    {
        GameManager.Instance.InitClientLoginTime(DateTime.Now);

        string guid = PlayerPrefs.GetString("token-guest");
        string access = token;

        if (GLOBALCONST.IsTestAccount)
        {
            guid = "TEST_ACCOUNT_GUID";
        }

        int fileversion = PlayerPrefs.GetInt("fver", 0);

        string CMD_KEY = "login";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
            new Dictionary<string, object>()
            {
                {"guid", guid},
                {"access", access},
                {"token", string.Empty},
                {"dtype", "google"},
                {"dmodel", SystemInfo.deviceModel},
                {"dosver", SystemInfo.operatingSystem},
                {"language", "taiwan"},
                {"aver", GLOBALCONST.APP_VERSION},
                {"fver", fileversion},
                {"ljuid", userId},
                {"ljuidcid", channel},
                {"ljtoken", token},
                {"ljpc", productCode},
                });
        SendToServer(jsonDictionary);
    }

    public void WPSDKLogin(string userId)
    {
        GameManager.Instance.InitClientLoginTime(DateTime.Now);

        string guid = PlayerPrefs.GetString("token-guest");
        string access = PlayerPrefs.GetString("token-access");

        if (GLOBALCONST.IsTestAccount)
        {
            guid = "TEST_ACCOUNT_GUID";
        }

        int fileversion = PlayerPrefs.GetInt("fver", 0);

        string CMD_KEY = "login";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
            new Dictionary<string, object>()
            {
                {"guid", guid},
                {"access", access},
                {"token", string.Empty},
                {"dtype", "google"},
                {"dmodel", SystemInfo.deviceModel},
                {"dosver", SystemInfo.operatingSystem},
                {"language", "taiwan"},
                {"aver", GLOBALCONST.APP_VERSION},
                {"fver", fileversion},
                {"wpuid", userId},
                });
        SendToServer(jsonDictionary);
    }

    public void FBLogin()
    {
        GameManager.Instance.InitClientLoginTime(DateTime.Now);

        int fileversion = PlayerPrefs.GetInt("fver", 0);

        string guid = string.Empty;
        string access = PlayerPrefs.GetString("token-access");

        if (GameManager.Instance.IsBindingAccountToFB)
        {
            guid = PlayerPrefs.GetString("token-guest");
        }

        string CMD_KEY = "login";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
            new Dictionary<string, object>()
            {
                {"guid", guid},
                {"access", access},
                {"token", FB.AccessToken},
                {"dtype", "google"},
                {"dmodel", SystemInfo.deviceModel},
                {"dosver", SystemInfo.operatingSystem},
                {"language", "taiwan"},
                {"aver", GLOBALCONST.APP_VERSION},
                {"fver", fileversion},
                });
        SendToServer(jsonDictionary);
        GameManager.Instance.IsBindingAccountToFB = false;
    }


    public void MirecleSDKLogin(string userid, string token)
    {

        GameManager.Instance.InitClientLoginTime(DateTime.Now);

        string guid = PlayerPrefs.GetString("token-guest");
        string access = token;

        if (GLOBALCONST.IsTestAccount)
        {
            guid = "TEST_ACCOUNT_GUID";
        }

        int fileversion = PlayerPrefs.GetInt("fver", 0);

        string CMD_KEY = "login";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
            new Dictionary<string, object>()
            {
                {"guid", guid},
                {"access", access},
                {"token", string.Empty},
                {"dtype", "google"},
                {"dmodel", SystemInfo.deviceModel},
                {"dosver", SystemInfo.operatingSystem},
                {"language", "taiwan"},
                {"aver", GLOBALCONST.APP_VERSION},
                {"fver", fileversion},
                {"mguid", userid},
                {"mgtoken", token},
                });
        SendToServer(jsonDictionary);
    }

    #endregion

    #region  TClient
    private string cach_mail_sender_guid;
    public void LevelCompleteUpdate(uint score, uint money, uint exp, int rank)
    {
        string CMD_KEY = "updateplayerdata";
        var dic = new Dictionary<string, object>(){   {"type", "levelcompleteupdate"},
                                					{"access", GameManager.Instance.PlayerAccessToken},
                                                    {"score",score},
                                                    {"goldcoin",money},
                                                    {"exp",exp},
												    {"rank",rank}
                                                };

        Dictionary<string, object> jsonDictionary = RequestFactory.CreateRequestDictionary(CMD_KEY, dic);
        SendToServer(jsonDictionary);
    }

    public bool IsEnteringLevel { get { return m_IsEnteringLevel; } }
    /// <summary>
    /// 進入關卡
    /// </summary>
    public void EnterLevel()
    {
        if (m_IsEnteringLevel && SceneManager_OLD.Instance.CurrentLoadSceneState == SceneManager_OLD.LoadSceneState.Normal)
        {
            return;
        }

        m_IsEnteringLevel = true;

        ushort[] itemIdArray = new ushort[3];
        for (int i = 0; i < 3; ++i)
        {
            int orderItemSlot = i + 1;
            itemIdArray[i] = GameManager.Instance.GetOrderStoreItemID(orderItemSlot);
        }

        string CMD_KEY = "playgame";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
            new Dictionary<string, object>()
            {
                                {"guid", GameManager.Instance.PlayerGUID},
                                {"useitems", itemIdArray},
                                {"usecharacter", GameManager.Instance.CurrentCharacter.ID},
                                {"useskateboard", GameManager.Instance.CurrentSkateboard.ID},
                                {"usetreasure", GameManager.Instance.GetCurrentEquipedTreasureIDs()},
                        });
        SendToServer(jsonDictionary);
    }

    /// <summary>
    /// 完成進入遊戲階段
    /// </summary>
    public void FinishEnterLevel()
    {
        m_IsEnteringLevel = false;
    }

    public void BuyCharacter(ushort characterId)
    {
        string CMD_KEY = "buy";

        var dic = new Dictionary<string, object>(){   {"type", "character"},
                                					{"access", GameManager.Instance.PlayerAccessToken},
                                					{"character", characterId},
                                                };

        Dictionary<string, object> jsonDictionary = RequestFactory.CreateRequestDictionary(CMD_KEY, dic);
        SendToServer(jsonDictionary);
    }

    public void StrengthenAttribute(byte kind)
    {
        if (StrengthenAttributeLock && Time.realtimeSinceStartup < StrengthenAttributeTimeOut)
        {
            return;
        }

        if (kind > 2)
        {
            EditorLogError("StrengthenAttribute 參數錯誤");
            return;
        }

        uint cost = 0;
        int currentLevel = 0;
        AbilityData data = null;

        int query = 0;
        switch (kind)
        {
            case 0:

                currentLevel = GameManager.Instance.HpBonusLevel;
                query = 1 + Math.Min(currentLevel + 1, 30) - 1;
                break;
            case 1:

                currentLevel = GameManager.Instance.BallonBonusLevel;
                query = 501 + Math.Min(currentLevel + 1, 30) - 1;
                break;
            case 2:

                currentLevel = GameManager.Instance.CoinBonusLevel;
                query = 1001 + Math.Min(currentLevel + 1, 30) - 1;
                break;
        }
        if (currentLevel >= 30)
        {
            EditorLogError("StrengthenAttribute 等級達上限");
            return;
        }

        data = DataTableManager.GetData(EnumDataTables.Ability, query) as AbilityData;
        if (data.ID != 0)
        {
            cost = data.Goldcast;
        }

        if (GameManager.Instance.Money < cost)
        {
            if (SharedMsgUI.Instance)
            {
                SharedMsgUI.Instance.ShowNotEnoughCoin();
            }
            else
            {
                EditorLogError("Not Enough Coin");
            }
            return;
        }

        string CMD_KEY = "strengthenattributes";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,                                                    
            new Dictionary<string, object>()
            {
                {"access", GameManager.Instance.PlayerAccessToken},
                {"kind", kind},
            });
        StrengthenAttributeLock = true;
        StrengthenAttributeTimeOut = Time.realtimeSinceStartup + 5f;
        SendToServer(jsonDictionary);
    }

    public void BuyRandomEffectItem()
    {
        uint cost = 0;

        if (GameManager.Instance.GetItemAmount(5) > 0)
        {
            cost = 600;
        }
        else
        {
            cost = 1200;
        }

        if (GameManager.Instance.Money < cost)
        {
            if (SharedMsgUI.Instance)
            {
                SharedMsgUI.Instance.ShowNotEnoughCoin();
            }
            else
            {
                EditorLogError("Not Enough Coin");
            }
            return;
        }

        string CMD_KEY = "buyrandomeffectitem";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
            new Dictionary<string, object>()
            {
                {"access", GameManager.Instance.PlayerAccessToken},
            });
        SendToServer(jsonDictionary);
    }

    public void LevelUpCharacter(ushort characterId)
    {
        string CMD_KEY = "updateplayerdata";

        var dic = new Dictionary<string, object>(){   
                    {"access", GameManager.Instance.PlayerAccessToken},
                    {"type", "levelupchar"},
                    {"charid", characterId},
                };

        Dictionary<string, object> jsonDictionary = RequestFactory.CreateRequestDictionary(CMD_KEY, dic);


        SendToServer(jsonDictionary);
    }

    public void LevelUpSkateboard(ushort skateboardId)
    {
        string CMD_KEY = "updateplayerdata";

        var dic = new Dictionary<string, object>(){   {"type", "levelupskateboard"},
                                					{"access", GameManager.Instance.PlayerAccessToken},
                                					{"skateid", skateboardId},
                                                };

        Dictionary<string, object> jsonDictionary = RequestFactory.CreateRequestDictionary(CMD_KEY, dic);
        SendToServer(jsonDictionary);
    }

    public void LevelUpTreasure(ushort treasureId, ushort upgradeType)
    {
        string CMD_KEY = "updateplayerdata";

        var dic = new Dictionary<string, object>(){   {"type", "leveluptreasure"},
                                					{"access", GameManager.Instance.PlayerAccessToken},
                                					{"treasureid", treasureId},
                                                    {"treasureupgradetype", upgradeType},
                                                };

        Dictionary<string, object> jsonDictionary = RequestFactory.CreateRequestDictionary(CMD_KEY, dic);
        SendToServer(jsonDictionary);
    }


    public void BuySkateboard(ushort groupId)
    {
        string CMD_KEY = "buy";

        var dic = new Dictionary<string, object>(){   {"type", "skateboard"},
                                					{"access", GameManager.Instance.PlayerAccessToken},
                                					{"group", groupId},
                                                };

        Dictionary<string, object> jsonDictionary = RequestFactory.CreateRequestDictionary(CMD_KEY, dic);
        SendToServer(jsonDictionary);
    }

    public void BuyTreasure(ushort groupId)
    {
        string CMD_KEY = "buy";

        var dic = new Dictionary<string, object>(){   {"type", "treasure"},
                                					{"access", GameManager.Instance.PlayerAccessToken},
                                					{"group", groupId},
                                                };

        Dictionary<string, object> jsonDictionary = RequestFactory.CreateRequestDictionary(CMD_KEY, dic);
        SendToServer(jsonDictionary);
    }

    public void BuyGift(ushort whichPackage)
    {
        string CMD_KEY = "buy";

        var dic = new Dictionary<string, object>(){   {"type", "gift"},
                                					{"access", GameManager.Instance.PlayerAccessToken},
                                					{"group", whichPackage},
                                                };

        Dictionary<string, object> jsonDictionary = RequestFactory.CreateRequestDictionary(CMD_KEY, dic);
        SendToServer(jsonDictionary);
    }

    public void TreasureSlotUnlock(ushort unlockType, int whichSlot)
    {
        string CMD_KEY = "treasureslotunlock";

        var dic = new Dictionary<string, object>(){   {"unlocktype", unlockType},
                                					{"access", GameManager.Instance.PlayerAccessToken},
                                					{"unlockslot", whichSlot},
                                                };

        Dictionary<string, object> jsonDictionary = RequestFactory.CreateRequestDictionary(CMD_KEY, dic);
        SendToServer(jsonDictionary);
    }

    public void ExpandTreasureBox()
    {
        string CMD_KEY = "updateplayerdata";
        var dic = new Dictionary<string, object>(){   {"type", "expandtreasurebox"},
                                					{"access", GameManager.Instance.PlayerAccessToken},
                                                };

        Dictionary<string, object> jsonDictionary = RequestFactory.CreateRequestDictionary(CMD_KEY, dic);
        SendToServer(jsonDictionary);
    }

    public void SellTreasure(ushort treasureId)
    {
        string CMD_KEY = "updateplayerdata";
        var dic = new Dictionary<string, object>(){   {"type", "selltreasure"},
                                					{"access", GameManager.Instance.PlayerAccessToken},
                                					{"treasureid", treasureId},
                                                };

        Dictionary<string, object> jsonDictionary = RequestFactory.CreateRequestDictionary(CMD_KEY, dic);
        SendToServer(jsonDictionary);
    }

    public void BuyIap(string receipt, string signature)
    {
        string platform = "google";

        string CMD_KEY = "iap";

        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
             new Dictionary<string, object>()
             {
                 {"guid", GameManager.Instance.PlayerGUID},
                 {"platform", platform},
                 {"recepit", receipt},
                 {"sign", signature},
            });
        SendToServer(jsonDictionary);
    }

    public void UPointQueryPrice()
    {
       
        string CMD_KEY = "upointqueryprice";

	    Dictionary<string, object> jsonDictionary =
        RequestFactory.CreateRequestDictionary(CMD_KEY,
            new Dictionary<string, object>()
            {
                {"access", GameManager.Instance.PlayerAccessToken},
            });
	    SendToServer(jsonDictionary);
    }

    public void UPointBuyIap(string transactionid, string productId, string price)
    {
	    string CMD_KEY = "upointiapvalidate";

	    Dictionary<string, object> jsonDictionary =
		RequestFactory.CreateRequestDictionary(CMD_KEY,
			new Dictionary<string, object>(){
				{"access", GameManager.Instance.PlayerAccessToken},
				{"transactionid", transactionid},
                {"storeid", productId},
                {"amount", price},
			});

	    SendToServer(jsonDictionary);
    }
    
    public void UPointCancelTransaction(string transactionid)
    {
	    string CMD_KEY = "upointcanceltransaction";

	    Dictionary<string, object> jsonDictionary =
		RequestFactory.CreateRequestDictionary(CMD_KEY,
			new Dictionary<string, object>(){
				{"access", GameManager.Instance.PlayerAccessToken},
				{"transactionid", transactionid},
			});

	    SendToServer(jsonDictionary);

    }


    /// <summary>
    /// 購買金幣
    /// </summary>
    /// <param name="storeDataId">Store data ID</param>
    public void BuyCoin(ushort storeDataId)
    {
        string CMD_KEY = "buy";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
                                                new Dictionary<string, object>()
            {
                {"access", GameManager.Instance.PlayerAccessToken},
                {"type", "coin"},
                {"storeid", storeDataId}, 
            });
        SendToServer(jsonDictionary);
    }

    /// <summary>
    /// 購買體力
    /// </summary>
    /// <param name="storeDataId">Store data ID</param>
    public void BuyHeart(ushort storeDataId)
    {
        string CMD_KEY = "buy";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
            new Dictionary<string, object>()
            {
                {"access", GameManager.Instance.PlayerAccessToken},
                {"type", "ap"},
                {"storeid", storeDataId}, 
            });
        SendToServer(jsonDictionary);
    }

    public void InviteFriend(string friend_fbid)
    {
        string CMD_KEY = "invitefriend";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
                                                new Dictionary<string, object>()
            {
                {"access", GameManager.Instance.PlayerAccessToken},
                {"friendfbid", friend_fbid},
            });
        SendToServer(jsonDictionary);
    }

    public void QueryRankingData()
    {
        string CMD_KEY = "playerquery";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
                                                new Dictionary<string, object>()
            {
                {"access", GameManager.Instance.PlayerAccessToken},
            });
        SendToServer(jsonDictionary);
    }

    public void SendMail(string receiver_fbid)
    {
        string CMD_KEY = "sendmail";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
                                                new Dictionary<string, object>()
            {
                {"access", GameManager.Instance.PlayerAccessToken},
                {"receiver", receiver_fbid},
            });
        SendToServer(jsonDictionary);
    }

    public void ReceiveMail(MailData md)
    {
        if(md == null)
            return;

        DateTime dt;

        if(!GameManager.Instance.MailSendMark.TryGetValue(md.sender_fbid, out dt) || DateTime.UtcNow > dt)
        {
            cach_mail_sender_guid = md.sender_fbid;
            string name = UnitySingleton<FBManager>.Instance.GetFriendName(md.sender_fbid);
		    SharedMsgUI.Instance.ShowMsg(string.Format(DataTableManager.GetString(5233), name), "Yes", "No", ReceiveMailCheckedYes, ReceiveMailCheckedNo);
        }
        else
        {
            ReceiveMail(md.sender_fbid, false);
        }
    }

    void ReceiveMailCheckedYes()
    {
        ReceiveMail(cach_mail_sender_guid, true);
    }

    void ReceiveMailCheckedNo()
    {
        ReceiveMail(cach_mail_sender_guid, false);
    }

    void ReceiveMail(string sender_fbid, bool sendBack)
    {
        string CMD_KEY = "receivemail";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
                                                new Dictionary<string, object>()
            {
                {"access", GameManager.Instance.PlayerAccessToken},
                {"senderfbid", sender_fbid},
                {"sendback", sendBack},
            });
        SendToServer(jsonDictionary);
    }

    public void ReceiveAllMail()
    {
        string CMD_KEY = "receiveallmail";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
                                                new Dictionary<string, object>()
            {
                {"access", GameManager.Instance.PlayerAccessToken},
            });
        SendToServer(jsonDictionary);
    }


	public void LJBuyIap (ushort productId) {
		string CMD_KEY = "ljiapvalidate";
		
		Dictionary<string, object> jsonDictionary =
			RequestFactory.CreateRequestDictionary(CMD_KEY,
				new Dictionary<string, object>(){
					{"access", GameManager.Instance.PlayerAccessToken},
					{"storeid", productId}        
				});
		SendToServer(jsonDictionary);
	}

	public void OnWPIapPurchased(ushort productId)
	{
		string CMD_KEY = "wpiapvalidate";
		
		Dictionary<string, object> jsonDictionary =
			RequestFactory.CreateRequestDictionary(CMD_KEY,
				new Dictionary<string, object>(){
					{"access", GameManager.Instance.PlayerAccessToken},
					{"storeid", productId}        
				});
		SendToServer(jsonDictionary);
	}


    #endregion

    #region IConnectionObserver

    public void GetConnectionEvent(IConnection connection, bool isConnected)
    {
        if (RemainMsg)
        {
            SharedMsgUI.Instance.ShowLoadingToMainThread(false);
        }
        IsConnected = isConnected;
        if (IsConnected) {
            NeedRetry = false;
            CanSendNext = true;
        }else if (RemainMsg) {
            NeedRetry = true;
            SharedMsgUI.Instance.AddMsgToMainThread("目前無法連線，請稍候再試", "確定", () => { _idleTime = 0; });
        }
    }

    #endregion

    #region IResponseObserver

    /// <summary>
    /// 收到回應，可進行下一次通訊
    /// </summary>
    public void GetResponse()
    {
        _idleTime = 0;
        _readyCmd = null;
        CanSendNext = true;
        SharedMsgUI.Instance.ShowLoadingToMainThread(false);
    }

    #endregion

    #region User Info

    public void RequestUserInfo(string guid)
    {
        if(string.IsNullOrEmpty(guid)) return;

        var find = _cachUserInfoData.Find(info => info.GUID == guid);
        if(find != null)
        {
            UnitySingleton<UIManager>.Instance.ShowUserInfo(find);
            return;
        }

        string CMD_KEY = "requestuserinfo";

        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
                                                   new Dictionary<string, object>()
        	{
                {"access", GameManager.Instance.PlayerAccessToken},
                {"targetguid", guid}            
        	});
        SendToServer(jsonDictionary);
    }

    public void CachUserInfo(UserInfoData userInfo)
    {
        _cachUserInfoData.Add(userInfo);
        if(_cachUserInfoData.Count > 3)
        {
            _cachUserInfoData.RemoveAt(0);
        }
    }

    #endregion

    #region AD Finished Rewards

    public void ADFinishedReward()
    {
        string CMD_KEY = "adreward";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
                                                   new Dictionary<string, object>()
                                                   {
                {"access", GameManager.Instance.PlayerAccessToken},
            });
        SendToServer(jsonDictionary);
    }

    public void GetDepositReward(ushort rewardID , bool rewardType)
    {
        string CMD_KEY = "depositreward";
        Dictionary<string, object> jsonDictionary =
            RequestFactory.CreateRequestDictionary(CMD_KEY,
                                                   new Dictionary<string, object>()
                                                   {
                {"access", GameManager.Instance.PlayerAccessToken},
                {"rewardID", rewardID },
                {"rewardType", rewardType},
            });
        SendToServer(jsonDictionary);
    }

    #endregion
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
        }
        else
        {
            if (IsConnected) return;
            _idleTime = 0;
            Debug.Log("Retry == true");
            NeedRetry = true;
        }
    }

    #region MiracleSDK
    
    public void MiracleSDKCheckOrder()
	{
		string  CMD_KEY = "mgiapvalidate";
		
		Dictionary<string, object> jsonDictionary =
			RequestFactory.CreateRequestDictionary(CMD_KEY,
				new Dictionary<string, object>(){
					{"access", GameManager.Instance.PlayerAccessToken}
				});
		SendToServer(jsonDictionary);
	}
	
    #endregion
    
    public void VerrifyWindowsIAPReceipt(string receipt)
    {
        if(string.IsNullOrEmpty(receipt))
        {
            SharedMsgUI.Instance.Closed_MainThread();
            return;
        }

        string  CMD_KEY = "iap";
		
		Dictionary<string, object> jsonDictionary =
			RequestFactory.CreateRequestDictionary(CMD_KEY,
                new Dictionary<string, object>(){
					{"guid", GameManager.Instance.PlayerGUID},
					{"platform", "windows"},
					{"recepit", receipt}    
				});
		SendToServer(jsonDictionary);
    }

}
