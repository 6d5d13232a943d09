/*
 * Switches the game's UI between three containers (level, common and lobby), each loaded from its
 * own scene added on top of the current one. Each container's panels are exposed through accessors
 * that return null while that container is absent. GetUiGameObject maps a UIType to one of those
 * panels, and ShowUI, HideUI, IsUIShow and ReflashUI act on whatever it returns. Each swap method
 * destroys the other containers, frees memory, and loads the wanted scene only when its container
 * field is not already set. The manager also forwards NGUI press events to registered callbacks,
 * shows a resource-update progress overlay every frame, and drives the tutorial dialogue and an
 * in-app web view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIManager:UnitySingleton<UIManager>
{
    public BlackFader BlackFader;
    public bool showDebugMsg;
    public TextMesh DebugText;
    public LevelUIContainer LevelUIContainer;
    public CommonUIContainer CommonUIContainer;
    public LobbyUIContainer LobbyUIContainer;
    public GameObject TempCursor;
    public LoadingProgessUI LoadingProgress;
    public GameObject UserInfoUI;

    public EventUI[] AllEventUIs = new EventUI[]{};

    /// <summary>
    /// Scene names that the swap methods load additively when the matching container field is empty
    /// or destroyed.
    /// </summary>
    public string LevelUIScene = "LevelUI";
    public string CommonUIScene = "CommonUI";
    public string LobbyUIScene = "LobbyUI";

    /// <summary>
    /// Callbacks registered through AddGenericPress and called by OnPress with NGUI's pressed
    /// state.
    /// </summary>
    private Action<bool> genericPressEvent;

    //危险度获取
    public DamageRedEffect DamageRed
    {
        get
        {
            if (LevelUIContainer)
                return LevelUIContainer.DamageRed;
            else
                return null;
        }

    }
    /// <summary>
    /// Each panel accessor reads from one container and returns null while that container is
    /// unassigned or destroyed, because Unity's bool conversion treats destroyed objects as false.
    /// MultiplayerRoomUI and ChatWindowUI come from the lobby container, and TutorialDialogueUI and
    /// MultiPlayerLevelUI from the level container.
    /// </summary>
    public LoginUI LoginGUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.LoginGUI;
            else
                return null;
        }
    }

    public GameObject LevelUI
    {
        get
        {
            if (LevelUIContainer)
                return LevelUIContainer.LevelUI;
            else
                return null;
        }
    }

    public GameObject MainUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.MainUI;
            else
                return null;
        }
    }

    public GameObject CharacterUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.CharacterUI;
            else
                return null;
        }
    }

    public GameObject CharacterInfoUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.CharacterInfoUI;
            else
                return null;
        }
    }

    public GameObject InviteFriendUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.InviteFriendUI;
            else
                return null;
        }
    }

    public GameObject LevelCompleteUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.LevelCompleteUI;
            else
                return null;
        }
    }

    public GameObject SkateboardUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.SkateboardUI;
            else
                return null;
        }
    }

    public GameObject SkateboardShopUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.SkateboardShopUI;
            else
                return null;
        }
    }
    
    public GameObject SkateboardInfoUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.SkateboardInfoUI;
            else
                return null;
        }
    }
    

    public GameObject RelaySelectUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.RelaySelectUI;
            else
                return null;
        }
    }

    public GameObject GetNewPetUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.GetNewPetUI;
            else
                return null;
        }
    }

    public GameObject GetUpgradePetUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.GetUpgradePetUI;
            else
                return null;
        }
    }

    public GameObject DiamondShopUI
    {
        get
        {

            if (CommonUIContainer)
                return CommonUIContainer.DiamondShopUI;
            else
                return null;
        }
    }
    public GameObject CoinShopUI
    {
        get
        {

            if (CommonUIContainer)
                return CommonUIContainer.CoinShopUI;
            else
                return null;
        }
    }
    public GameObject HeartShopUI
    {
        get
        {

            if (CommonUIContainer)
                return CommonUIContainer.HeartShopUI;
            else
                return null;
        }
    }

    public GameObject RankUI
    {
        get
        {

            if (CommonUIContainer)
                return CommonUIContainer.RankUI;
            else
                return null;
        }
    }

    public GameObject GameSettingsUI
    {
        get
        {
            if (CommonUIContainer) 
                return CommonUIContainer.GameSettingsUI;
            else
                return null;
        }
    }

    public GameObject MailBoxUI
    {
        get
        {
            if (CommonUIContainer) 
                return CommonUIContainer.MailBoxUI;
            else
                return null;
        }
    }

    public GameObject TreasureUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.TreasureUI;
            else
                return null;
        }
    }

    public GameObject TreasureShopUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.TreasureShopUI;
            else
                return null;
        }
    }

    public GameObject TreasureBoxUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.TreasureBoxUI;
            else
                return null;
        }
    }

    public GameObject TreasureUpgradeUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.TreasureUpgradeUI;
            else
                return null;
        }
    }

    public GameObject TreasureWikiUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.TreasureWikiUI;
            else
                return null;
        }
    }

    public GameObject GiftPointsUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.GiftPointsUI;
            else
                return null;
        }
    }

    public GameObject GiftLotteryUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.GiftLotteryUI;
            else
                return null;
        }
    }

    public GameObject PetWikiUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.PetWikiUI;
            else
                return null;
        }
    }

    public GameObject PetInfoFromWikiUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.PetInfoFromWikiUI;
            else
                return null;
        }
    }

    public GameObject WebViewUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.WebViewUI;
            else
                return null;
        }
    }

    public GameObject MultiplayerRoomUI
    {
        get
        {
            if(LobbyUIContainer)
                return LobbyUIContainer.MultiplayerRoomUI;
            else
                return null;
        }
    }

    public GameObject MultiplayerPasswordUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.MultiplayerPasswordUI;
            else
                return null;
        }
    }

    public GameObject GlobalRankingUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.GlobalRankingUI;
            else
                return null;
        }
    }

    public GameObject ChatWindowUI
    {
        get
        {
            if(LobbyUIContainer)
                return LobbyUIContainer.ChatWindowUI;
            else
                return null;
        }
    }

    public GameObject DepositRewardUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.DepositRewardUI;
            else
                return null;
        }
    }

    public GameObject PaymentPlatformSelectUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.PaymentPlatformSelectUI;
            else
                return null;
        }
    }

    public TutorialDialogueUI TutorialDialogueUI
    {
        get
        {
            if(LevelUIContainer)
            return LevelUIContainer.TutorialDialogueUI;
            else
            return null;
        }
    }

    public GameObject LanguageSettingUI 
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.LanguageSettingUI;
            else
                return null;
        }
    }

    public AccountLVUpUI AccountLevelUpUI 
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.AccountLevelUpUI;
            else
                return null;
        }
    }

    public UpgradeUI CharacterUpgradeUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.CharacterUpgradeUI;
            else
                return null;
        }
    }

    public GameObject MultiPlayerLevelUI
    {
        get
        {
            if (LevelUIContainer)
                return LevelUIContainer.MultiPlayerLevelUI;
            else
                return null;
        }
    }
    public GameObject AdvertiseUI
    {
        get
        {
            if (CommonUIContainer)
                return CommonUIContainer.AdvertiseUI;
            else
                return null;
        }
    }
    /// <summary>
    /// Resolves a UIType to its panel object through the accessors above. It returns null for types
    /// with no case here and for panels whose container is not loaded, which makes ShowUI and
    /// HideUI do nothing for them. Login and AccountLevelUp hold components, so their gameObject is
    /// taken behind a null check.
    /// </summary>
    GameObject GetUiGameObject(UIType type)
    {
        switch( type)
        {
            case UIType.Character:
                return CharacterUI;
            case UIType.CharacterInfo:
                return CharacterInfoUI;
            case UIType.Level:
                return LevelUI;
            case UIType.Login:
                return LoginGUI == null? null:LoginGUI.gameObject;
            case UIType.Main:
                return MainUI;
            case UIType.InviteFriend:
                return InviteFriendUI;
            case UIType.LevelComplete:
                return LevelCompleteUI;
            case UIType.Skateboard:
                return SkateboardUI;
            case UIType.SkateboardShop:
                return SkateboardShopUI;
            case UIType.SkateboardInfo:
                return SkateboardInfoUI;
            case UIType.GetNewPetUI:
                return GetNewPetUI;
            case UIType.GetUpgradePetUI:
                return GetUpgradePetUI;
            case UIType.RelaySelectUI:
                return RelaySelectUI;
            case UIType.JewelShop:
                return DiamondShopUI;
            case UIType.CoinShop:
                return CoinShopUI;
            case UIType.HeartShop:
                return HeartShopUI;
            case UIType.RankUI:
                return RankUI;
            case UIType.GameSettings:
                return GameSettingsUI;
            case UIType.MailBox:
                return MailBoxUI;
            case UIType.Treasure:
                return TreasureUI;
            case UIType.TreasureShop:
                return TreasureShopUI;
            case UIType.TreasureBox:
                return TreasureBoxUI;
            case UIType.TreasureUpgrade:
                return TreasureUpgradeUI;
            case UIType.TreasureWiki:
                return TreasureWikiUI;
            case UIType.GiftPoint:
                return GiftPointsUI;
            case UIType.GiftLottery:
                return GiftLotteryUI;
            case UIType.PetWiki:
                return PetWikiUI;
            case UIType.PetInfoFromWiki:
                return PetInfoFromWikiUI;
            case UIType.LanguageSetting:
                return LanguageSettingUI;
            case UIType.AccountLevelUp:
                return AccountLevelUpUI != null?AccountLevelUpUI.gameObject:null;
            case UIType.WebView:
                return WebViewUI == null ? null : WebViewUI.gameObject;
            case UIType.MultiplayerRoom:
                return MultiplayerRoomUI == null ? null : MultiplayerRoomUI.gameObject;
            case UIType.MultiplayerPassword:
                return MultiplayerPasswordUI == null ? null : MultiplayerPasswordUI.gameObject;
            case UIType.MultiPlayerLevelUI:
                return MultiPlayerLevelUI;
            case UIType.GlobalRankingUI:
                return GlobalRankingUI;
            case UIType.ChatWindowUI:
                return ChatWindowUI;
            case UIType.UserInfoUI:
                return UserInfoUI;
            case UIType.AdvertiseUI:
                return AdvertiseUI;
            case UIType.DepositRewardUI:
                return DepositRewardUI;
            case UIType.PaymentPlatformSelectUI:
                return PaymentPlatformSelectUI;
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns early once this object has awoken, so the initial SwapToCommonUI runs only on the
    /// first Awake. base.Awake runs first so Instance already points here during the swap.
    /// </summary>
    public override void Awake()
    {
        if (isAwaked)
        {
            return;
        }
        base.Awake();
        SwapToCommonUI();
    }

    void Start()
    {

        // Keeps the manager and its children through scene loads, so its container references and
        // event handlers survive level changes.
        DontDestroyOnLoad(gameObject);

        //让NGUI能Dispatch到这里
        UICamera.genericEventHandler = this.gameObject;

    }


    /// <summary>
    /// Runs every frame: while ResourceCenter reports an update, it shows the overlay and refreshes
    /// it from ResourceUpdater, and otherwise it keeps the overlay hidden.
    /// </summary>
    void Update()
    {
        if (ResourceCenter.IsUpdating)
        {
            LoadingProgress.gameObject.SetActive(true);

            LoadingProgress.FileCountLabel.text = ResourceUpdater.UpdatingFileCount.ToString();
            // The "P" format multiplies the 0–1 fraction by 100, so 0.25 is shown as 25.00 with
            // the current culture's percent sign. The bar below receives the raw fraction.
            LoadingProgress.CurrentProgressLabel.text = ResourceUpdater.CurrentLoadingFileProgress.ToString("P");
            LoadingProgress.ProgressBar.value = ResourceUpdater.CurrentLoadingFileProgress;
        }
        else
        {
            LoadingProgress.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Does nothing when the type is unmapped or its container is not loaded.
    /// </summary>
    public void ShowUI(UIType type)
    {
        GameObject o =GetUiGameObject(type);

        if (o == null)
        {
            return;
        }

        o.SetActive(true);
    }

    public void HideUI(UIType type)
    {
        GameObject o =GetUiGameObject(type);

        if (o == null)
        {
            return;
        }

        o.SetActive(false);
    }

    /// <summary>
    /// Uses activeInHierarchy, so a panel that is active itself still reports false while any
    /// parent is inactive.
    /// </summary>
    public bool IsUIShow(UIType type)
    {
        GameObject o =GetUiGameObject(type);
        
        if (o == null)
        {
            return false;
        }

        return o.activeInHierarchy;
    }


    /// <summary>
    /// Only panels that are active in the hierarchy are refreshed. SendMessage calls ReflashContent
    /// on every script attached to that object.
    /// </summary>
    public void ReflashUI(UIType type)
    {
        GameObject o = GetUiGameObject(type);

        if (o != null && o.activeInHierarchy)
        {
            o.SendMessage("ReflashContent");
        }

    }

    /// <summary>
    /// Requires the common container to be loaded and its main panel to carry a MainUI component,
    /// because the result of GetUiGameObject is used directly.
    /// </summary>
    public void RefreshRankPage()
    {
        GameObject o = GetUiGameObject(UIType.Main);
        o.GetComponent<MainUI>().RefreshRankPage();

    }

    /// <summary>
    /// Receives NGUI's generic press events routed here by Start. The delegate is passed through
    /// HelpTools.GetNonNullAction and stored back before it is invoked.
    /// </summary>
    void OnPress(bool isPress)
    {
        genericPressEvent = HelpTools.GetNonNullAction(genericPressEvent);

        if (genericPressEvent != null)
        {
            genericPressEvent(isPress);
        }
    }
    
    /// <summary>
    /// Removing the callback before adding it keeps a single copy, so calling this twice with the
    /// same callback still fires it once per press.
    /// </summary>
    public void AddGenericPress(Action<bool> callBack)
    {
        genericPressEvent -= callBack;
        genericPressEvent += callBack;

    }

    /// <summary>
    /// Removing a callback that was never added leaves the list unchanged.
    /// </summary>
    public void DelGenericPress(Action<bool> callBack)
    {
        genericPressEvent -= callBack;
    }


    /// <summary>
    /// Ignored unless showDebugMsg is set; otherwise it activates DebugText and replaces its text.
    /// </summary>
    public void ShowDebugText(string str)
    {
        if (!showDebugMsg)
        {

            return;
        }

        DebugText.gameObject.SetActive(true);
        DebugText.text = str;

    }

    /// <summary>
    /// Shows the tutorial dialogue object with all its sprites hidden and skipping disabled. It
    /// requires the level container, because TutorialDialogueUI is used without a check.
    /// </summary>
    public void ShowTutorialButtonMask()
    {
        TutorialDialogueUI.gameObject.SetActive(true);
        TutorialDialogueUI.HideAllSprite();
        TutorialDialogueUI.DisableSkipButton();
    }

    /// <summary>
    /// Shows the text with skipping disabled; nothing here turns skipping back on.
    /// </summary>
    public void ShowTutorialDialogue(string text)
    {
        TutorialDialogueUI.gameObject.SetActive(true);
        TutorialDialogueUI.SetDialogueText(text);
        TutorialDialogueUI.DisableSkipButton();
    }

    /// <summary>
    /// Start time shared with the coroutine below. A new call resets it, so every coroutine still
    /// waiting then measures from the newest call.
    /// </summary>
    float showDialogueTime;
    /// <summary>
    /// Records the real time and starts the coroutine that enables skipping after the given delay.
    /// </summary>
    public void ShowTutorialDialogue(string text, float waitForSecondsToSkip)
    {
        showDialogueTime = Time.realtimeSinceStartup;
        StartCoroutine(showTutorialDialogue(text, waitForSecondsToSkip));
    }

    IEnumerator showTutorialDialogue(string text, float seconds)
    {
        TutorialDialogueUI.gameObject.SetActive(true);
        TutorialDialogueUI.SetDialogueText(text);
        TutorialDialogueUI.DisableSkipButton();

        // Real time is not scaled by Time.timeScale, so the wait also passes while the game is
        // paused. With seconds = 3, skipping is enabled on the first frame at least 3 s after the
        // call.
        while (Time.realtimeSinceStartup - showDialogueTime < seconds)
        {
            yield return null;
        }

        TutorialDialogueUI.EnableSkipButton();
    }

    /// <summary>
    /// Safe to call without the level container, unlike the show methods.
    /// </summary>
    public void HideTutorialDialogue()
    {
        if (TutorialDialogueUI != null)
            TutorialDialogueUI.gameObject.SetActive(false);
    }

    public void ShowGuideArrow(bool flipX, bool flipY, float posX, float posY)
    {
        TutorialDialogueUI.ShowGuideArrow(flipX, flipY, posX, posY);
    }

    /// <summary>
    /// Web view component currently on this object; set by OpenWebView and cleared by HideWebView
    /// or OnWebViewShouldClose.
    /// </summary>
    UniWebView _webView;
    public void OpenWebView(string url)
    {
        // Reuses an existing UniWebView on this object. Handlers are attached only when the
        // component is created, so repeated opens don't stack them.
        _webView = GetComponent<UniWebView>();

        if (_webView == null)
        {
            _webView = gameObject.AddComponent<UniWebView>();
            _webView.OnLoadComplete += OnLoadComplete;
            _webView.OnWebViewShouldClose += OnWebViewShouldClose;
        }

        int dontOverlapwithUIButton = 50;

        // The first and third insets are 50 and the second and fourth are 120, the same values
        // InsetsForScreenOreitation gives for non-portrait orientations.
        _webView.insets = new UniWebViewEdgeInsets(dontOverlapwithUIButton, 120, dontOverlapwithUIButton, 120);

        _webView.url = url;
        // The loading indicator stays up until OnLoadComplete clears it, whether the load
        // succeeded or not.
        SharedMsgUI.Instance.ShowLoading(true);
        _webView.Load();
    }

    /// <summary>
    /// Expects a web view opened by OpenWebView, because _webView is used without a check.
    /// </summary>
    public void HideWebView()
    {
        _webView.Hide();
        // Destroy takes effect at the end of the frame, so the handlers can still be detached from
        // the same reference afterwards.
        Destroy(_webView);
        _webView.OnLoadComplete -= OnLoadComplete;
        _webView.OnWebViewShouldClose -= OnWebViewShouldClose;
        _webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
        _webView = null;

        WebViewUI.SetActive(false);
    }


    /// <summary>
    /// On success it shows the view and its panel; on failure it shows the error text with a button
    /// caption taken from the string table.
    /// </summary>
    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        SharedMsgUI.Instance.ShowLoading(false);

        if (success)
        {
            webView.Show();
            WebViewUI.SetActive(true);
        }
        else
        {
            string msg = "Something wrong in webview loading: " + errorMessage;
            string button = DataTableManager.GetString(5068);
            SharedMsgUI.Instance.ShowMsg(msg, button, null);

        }
    }


    /// <summary>
    /// Lets only the current web view close: the reference is cleared and the panel hidden, and
    /// true is returned. Any other view gets false and stays open.
    /// </summary>
    bool OnWebViewShouldClose(UniWebView webView)
    {
        if (webView == _webView)
        {
            _webView = null;
            WebViewUI.SetActive(false);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Portrait gets 5 on three sides and 50 as the third inset; every other orientation gets the
    /// 50/120 layout used in OpenWebView.
    /// </summary>
    UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        int dontOverlapwithUIButton = 50;
        if (orientation == UniWebViewOrientation.Portrait)
        {
            return new UniWebViewEdgeInsets(5, 5, dontOverlapwithUIButton, 5);
        }
        else
        {
            return new UniWebViewEdgeInsets(dontOverlapwithUIButton, 120, dontOverlapwithUIButton, 120);
        }
    }

    /// <summary>
    /// Resets the main panel's temporary coin and jewel cost to zero, and does nothing when the
    /// main panel is not loaded.
    /// </summary>
    public void ClearTempCostDisplay()
    {
        GameObject o = GetUiGameObject(UIType.Main);

        if (o)
        {
            MainUI mainUI = o.GetComponent<MainUI>();
            mainUI.SetTempCoinCost(0);
            mainUI.SetTempJewelCost(0);
        }
    }

    /// <summary>
    /// Passes the data to the UserInfoUI component only when the UserInfoUI object is assigned.
    /// </summary>
    public void ShowUserInfo(UserInfoData data)
    {
        if (UserInfoUI)
        {
            UserInfoUI userInfoUI = UserInfoUI.GetComponent<UserInfoUI>();
            userInfoUI.ShowData(data);
        }
    }

    /// <summary>
    /// Returns the multiplayer level panel, not LevelUI.
    /// </summary>
    public GameObject GetLevelUIObject ()
    {
        return MultiPlayerLevelUI;
    }

    /// <summary>
    /// Forwarded only while the level container is loaded.
    /// </summary>
    public void ShowTutorialDialogue(int stringID, GameObject focusObject, Camera focusObjectRenderCamera)
    {
        if (TutorialDialogueUI)
        {
            TutorialDialogueUI.ShowTutorialDialogue(stringID, focusObject, focusObjectRenderCamera);
        }
    }

    /// <summary>
    /// Destroys the common and lobby containers, collects garbage and unloads unused assets, then
    /// adds the level scene unless its container is still present.
    /// </summary>
    public void SwapToLevelUI()
    {
        if (CommonUIContainer)
        {
            Destroy(CommonUIContainer.gameObject);
        }
        if (LobbyUIContainer)
        {
            Destroy(LobbyUIContainer.gameObject);
        }
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        if (!LevelUIContainer)
            Application.LoadLevelAdditive(LevelUIScene);
    }

    /// <summary>
    /// Destroys only the level container and frees memory, leaving no container loaded until a swap
    /// method runs.
    /// </summary>
    public void ReleaseLevelUI()
    {
        if (LevelUIContainer)
        {
            Destroy(LevelUIContainer.gameObject);
        }
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Additive scene loading means the current gameplay scene stays loaded alongside the common
    /// UI.
    /// </summary>
    public void SwapToCommonUI()
    {
        if (LevelUIContainer)
        {
            Destroy(LevelUIContainer.gameObject);
        }
        if (LobbyUIContainer)
        {
            Destroy(LobbyUIContainer.gameObject);
        }
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        if(!CommonUIContainer)
            UnityEngine.SceneManagement.SceneManager.LoadScene(CommonUIScene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        // HideUI returns without effect if the Login panel can't be resolved yet.
        HideUI(UIType.Login);
    }
    /// <summary>
    /// Same steps as SwapToCommonUI, but the caller's coroutine waits for the asset unload and the
    /// scene load, so hiding Login happens after the scene has finished loading.
    /// </summary>
    public IEnumerator SwapToCommonUI_Coroutine()
    {
        if (LevelUIContainer)
        {
            Destroy(LevelUIContainer.gameObject);
        }
        if (LobbyUIContainer)
        {
            Destroy(LobbyUIContainer.gameObject);
        }
        System.GC.Collect();
        yield return Resources.UnloadUnusedAssets();
        if (!CommonUIContainer)
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(CommonUIScene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        HideUI(UIType.Login);
    }
    /// <summary>
    /// Clears the level and common containers and waits for the lobby scene to load; unlike the
    /// common swap it hides no panel afterwards.
    /// </summary>
    public IEnumerator SwapToLobbyUI_Coroutine()
    {
        if (LevelUIContainer)
        {
            Destroy(LevelUIContainer.gameObject);
        }
        if (CommonUIContainer)
        {
            Destroy(CommonUIContainer.gameObject);
        }
        System.GC.Collect();
        yield return Resources.UnloadUnusedAssets();
        if (!LobbyUIContainer)
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(LobbyUIScene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

}
