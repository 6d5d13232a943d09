/*
 * Hosts the game's shared message dialogs and shows one queued dialog or the loading indicator at
 * a time. Each ShowMsg overload either shows its dialog right away or, while _isShowing is set,
 * stores its arguments in a queue under a type code; Update shows the next queued message whenever
 * the flag is clear. The flag is set by each show and cleared by Closed, Closed_MainThread, a
 * click-skip press or hiding the loading indicator. The loading indicator has a timeout checked in
 * Update, and the MainThread methods only record requests that Update applies later.
 */
using System.Collections.Generic;
using Assets.Scripts.Button_Commands;
using UnityEngine;

public class SharedMsgUI : MonoBehaviour
{
    /// <summary>
    /// Queued form of a ShowMsg call. MsgType picks the overload in CheckRemainMsg: 0 is a message
    /// with one button, 1 has two buttons, 2 and 3 are the same with a title, 4 is title and
    /// message only, 5 auto-closes, and 6, reached through default, auto-closes with a callback.
    /// </summary>
    private struct MsgStruct
    {
        public byte MsgType;
        public string Title;
        public string Msg;
        public string Yes;
        public string No;
        public EventDelegate.Callback YesCallback;
        public EventDelegate.Callback NoCallback;
        public float DelayTime;

        public MsgStruct(byte msgType, string title, string msg, string yes, string no, EventDelegate.Callback yesCallback, EventDelegate.Callback noCallback, float delayTime)
        {
            MsgType = msgType;
            Title = title;
            Msg = msg;
            Yes = yes;
            No = no;
            YesCallback = yesCallback;
            NoCallback = noCallback;
            DelayTime = delayTime;
        }
    }

    public GameObject YesNoGameObject;
    public GameObject YesNoWithTitleGameObject;
    public GameObject AutoCloseGameObject;
    public GameObject YesNoWithIconDescription;
    public GameObject LoadingGameObject;

    private const string
        LoadingTimeOutString = "連線逾時，請重新嘗試";

    /// <summary>
    /// Seconds the loading indicator may stay up before Update replaces it with the timeout
    /// message.
    /// </summary>
    public float MaxLoadingTimeOut = 30f;

    private YesNoUI _yesNoUi;
    private YesNoWithTitleUI _yesNoWithTitleUi;
    private AutoCloseUI _autoCloseUi;
    private YesNoWithIconDescriptionUI _yesNoWithIconDescriptionUi;

    private Queue<MsgStruct> _queue = new Queue<MsgStruct>();
    private float _loadingTime;
    private static SharedMsgUI _instance;
    /// <summary>
    /// True while a dialog or the loading indicator is up; while set, new messages are queued
    /// instead of shown.
    /// </summary>
    private bool _isShowing;
    /// <summary>
    /// Requested loading state; ShowLoading also writes it, so Update does not reapply an old
    /// request.
    /// </summary>
    private bool _isShowLoadingToMainThread;
    private bool _changeShowLoadingToMainThreadState;

    private void GoToCoinShop()
    {
        var cmd = new OpenCloseUICmd(true, UIType.CoinShop);
        cmd.Do();
    }

    private void GoToJewelShop()
    {
        var cmd = new ShowJewelShopUICmd();
        cmd.Do();
    }

    private void GoToHeartShop()
    {
        var cmd = new OpenCloseUICmd(true, UIType.HeartShop);
        cmd.Do();
    }

    public bool IsShowing
    {
        get { return _isShowing; }
    }

    public static SharedMsgUI Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Hides only the three dialogs used by the queue; the icon-description dialog and the loading
    /// object are left as they are.
    /// </summary>
    private void CloseAll()
    {
        YesNoGameObject.SetActive(false);
        YesNoWithTitleGameObject.SetActive(false);
        AutoCloseGameObject.SetActive(false);
    }

    /// <summary>
    /// Runs from Update while nothing is showing. With an empty queue it hides the dialogs on every
    /// such frame; otherwise it takes one message, and because the flag is clear the overload
    /// displays it at once and sets the flag again.
    /// </summary>
    void CheckRemainMsg()
    {
        if (_queue.Count == 0)
        {
            CloseAll();
            return;
        }

        var item = _queue.Dequeue();

        switch (item.MsgType)
        {
            case 0:
                ShowMsg(item.Msg, item.Yes, item.YesCallback);
                break;
            case 1:
                ShowMsg(item.Msg, item.Yes, item.No, item.YesCallback, item.NoCallback);
                break;
            case 2:
                ShowMsg(item.Title, item.Msg, item.Yes, item.YesCallback);
                break;
            case 3:
                ShowMsg(item.Title, item.Msg, item.Yes, item.No, item.YesCallback, item.NoCallback);
                break;
            case 4:
                ShowMsg(item.Title, item.Msg);
                break;
            case 5:
                ShowMsg(item.Msg, item.DelayTime);
                break;
            default:
                ShowMsg(item.Msg, item.DelayTime, item.YesCallback);
                break;
        }
    }

    /// <summary>
    /// Clearing the flag lets Update show the next queued message or hide the dialogs.
    /// </summary>
    private void TweenFinished()
    {
        _isShowing = false;
    }

    /// <summary>
    /// Press handler added by the click-skip ShowMsg; on the first press it stops the fade tween,
    /// removes itself and closes the dialog.
    /// </summary>
    private void OnPress(bool isPress)
    {
        if (isPress)
        {
            _autoCloseUi.AlphaTweener.enabled = false;
            UnitySingleton<UIManager>.Instance.DelGenericPress(OnPress);
            CloseAll();
            Closed();
        }
    }

    void Awake()
    {
        _instance = this;

        _yesNoUi = YesNoGameObject.GetComponent<YesNoUI>();
        _yesNoWithTitleUi = YesNoWithTitleGameObject.GetComponent<YesNoWithTitleUI>();
        _autoCloseUi = AutoCloseGameObject.GetComponent<AutoCloseUI>();
        _yesNoWithIconDescriptionUi = YesNoWithIconDescription.GetComponent<YesNoWithIconDescriptionUI>();
        LoadingGameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Applies a deferred loading request only when it differs from the loading object's
        // current active state.
        if (_changeShowLoadingToMainThreadState && _isShowLoadingToMainThread != LoadingGameObject.activeInHierarchy)
        {
            ShowLoading(_isShowLoadingToMainThread);
            _changeShowLoadingToMainThreadState = false;
        }

        // Time accumulates only while the loading object is active. Example: with the default of
        // 30, after about 30 seconds the indicator is hidden, which clears _isShowing, so the
        // timeout message shows immediately instead of being queued.
        if (_isShowing && LoadingGameObject.activeInHierarchy)
        {
            _loadingTime += Time.deltaTime;
            if (_loadingTime > MaxLoadingTimeOut)
            {
                _loadingTime = 0;
                ShowLoading(false);
                ShowMsg(LoadingTimeOutString, "OK", null);
            }
        }

        if (_isShowing == false)
        {
            CheckRemainMsg();
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Showing resets the timer and closes any open dialog without queueing it again; hiding clears
    /// _isShowing so the queue can drain on the next frame.
    /// </summary>
    public void ShowLoading(bool show)
    {
        if (show)
        {
            _loadingTime = 0;
            if (_isShowing) CloseAll();
        }
        _isShowLoadingToMainThread = show;
        LoadingGameObject.SetActive(show);
        _isShowing = show;
    }

    /// <summary>
    /// Only records the request when it changes; the loading object is switched later, in Update.
    /// </summary>
    public void ShowLoadingToMainThread(bool show)
    {
        if (show != _isShowLoadingToMainThread)
        {
            _isShowLoadingToMainThread = show;
            _changeShowLoadingToMainThreadState = true;
        }
    }

    /// <summary>
    /// All ShowMsg overloads follow this pattern: while busy they queue under a type code,
    /// otherwise they hide the other dialogs, show their own and set the flag. This overload uses
    /// code 6, so its callback travels in YesCallback and its timeout in DelayTime.
    /// </summary>
    public void ShowMsg(string msg, float timeOut, EventDelegate.Callback timeOutCallback)
    {
        if (_isShowing)
        {
            var item = new MsgStruct(6, string.Empty, msg, string.Empty, string.Empty, timeOutCallback, null, timeOut);
            _queue.Enqueue(item);
        }
        else
        {
            CloseAll();
            _autoCloseUi.ShowMsg(msg, timeOut, timeOutCallback);
            _isShowing = true;
        }
    }

    public void ShowMsg(string msg, float delayTime)
    {
        if (_isShowing)
        {
            var item = new MsgStruct(5, string.Empty, msg, string.Empty, string.Empty, null, null, delayTime);
            _queue.Enqueue(item);
        }
        else
        {
            CloseAll();
            _autoCloseUi.ShowMsg(msg, delayTime);
            _isShowing = true;
        }
    }

    /// <summary>
    /// The press handler is added right away even when the message was only queued, so the next
    /// press closes whichever dialog is up at that moment.
    /// </summary>
    public void ShowMsg(string msg, float delayTime, bool clickSkip)
    {
        ShowMsg(msg, delayTime);
        if (clickSkip)
        {
            UnitySingleton<UIManager>.Instance.AddGenericPress(OnPress);
        }
    }

    public void ShowMsg(string msg, string yesString, string noString, EventDelegate.Callback yesCallback, EventDelegate.Callback noCallback)
    {
        if (_isShowing)
        {
            var item = new MsgStruct(1, string.Empty, msg, yesString, noString, yesCallback, noCallback, 0);
            _queue.Enqueue(item);
        }
        else
        {
            CloseAll();
            _yesNoUi.ShowMsg(msg, yesString, noString, yesCallback, noCallback);
            _isShowing = true;
        }
    }

    public void ShowMsg(string title, string msg, string yesString, string noString, EventDelegate.Callback yesCallback, EventDelegate.Callback noCallback)
    {
        if (_isShowing)
        {
            var item = new MsgStruct(3, title, msg, yesString, noString, yesCallback, noCallback, 0);
            _queue.Enqueue(item);
        }
        else
        {
            CloseAll();
            _yesNoWithTitleUi.ShowMsg(title, msg, yesString, noString, yesCallback, noCallback);
            _isShowing = true;
        }
    }

    public void ShowMsg(string msg, string yesString, EventDelegate.Callback yesCallback)
    {
        if (_isShowing)
        {
            var item = new MsgStruct(0, string.Empty, msg, yesString, string.Empty, yesCallback, null, 0);
            _queue.Enqueue(item);
        }
        else
        {
            CloseAll();
            _yesNoUi.ShowMsg(msg, yesString, yesCallback);
            _isShowing = true;
        }
    }

    public void ShowMsg(string title, string msg, string yesString, EventDelegate.Callback yesCallback)
    {
        if (_isShowing)
        {
            var item = new MsgStruct(2, title, msg, yesString, string.Empty, yesCallback, null, 0);
            _queue.Enqueue(item);
        }
        else
        {
            CloseAll();
            _yesNoWithTitleUi.ShowMsg(title, msg, yesString, yesCallback);
            _isShowing = true;
        }
    }

    public void ShowMsg(string title, string msg)
    {
        if (_isShowing)
        {
            var item = new MsgStruct(4, title, msg, string.Empty, string.Empty, null, null, 0);
            _queue.Enqueue(item);
        }
        else
        {
            CloseAll();
            _yesNoWithTitleUi.ShowMsg(title, msg);
            _isShowing = true;
        }
    }

    /// <summary>
    /// Always enqueues as type 0, even when nothing is showing; Update displays it on a later
    /// frame.
    /// </summary>
    public void AddMsgToMainThread(string msg, string yesString, EventDelegate.Callback yesCallback)
    {
        _queue.Enqueue(new MsgStruct(0, string.Empty, msg, yesString, string.Empty, yesCallback, null, 0));
    }

    /// <summary>
    /// The single button's callback also closes the gift lottery UI.
    /// </summary>
    public void ShowNoEnoughGiftPoint()
    {
        var msg = DataTableManager.GetString((ushort)5290);
        var yes = DataTableManager.GetString((ushort)5068);
        ShowMsg(msg, yes, new EventDelegate.Callback(CloseGiftLotteryUI));
    }

    /// <summary>
    /// The yes button opens the coin shop through an open-UI command, and no has no callback; the
    /// jewel and heart variants below follow the same form.
    /// </summary>
    public void ShowNotEnoughCoin()
    {
        var msg = DataTableManager.GetString((ushort)5218);
        var yes = DataTableManager.GetString((ushort)5068);
        var no = DataTableManager.GetString((ushort)5067);
        ShowMsg(msg, yes, no, new EventDelegate.Callback(GoToCoinShop), null);
    }

    public void ShowNotEnoughJewel()
    {
        var msg = DataTableManager.GetString((ushort)7839);
        var yes = DataTableManager.GetString((ushort)5068);
        var no = DataTableManager.GetString((ushort)5067);
        ShowMsg(msg, yes, no, new EventDelegate.Callback(GoToJewelShop), null);
    }

    public void ShowNotEnoughHeart()
    {
        var msg = DataTableManager.GetString((ushort)5219);
        var yes = DataTableManager.GetString((ushort)5068);
        var no = DataTableManager.GetString((ushort)5067);
        ShowMsg(msg, yes, no, new EventDelegate.Callback(GoToHeartShop), null);
    }

    /// <summary>
    /// Treasure info goes straight to the icon-description dialog, bypassing both the queue and the
    /// _isShowing flag.
    /// </summary>
    public void ShowTreasureInfo(string iconSprite, int rare, string itemName, string itemInfo, string yesString,
        string noString, EventDelegate.Callback yesCallback, EventDelegate.Callback noCallback)
    {
        _yesNoWithIconDescriptionUi.ShowMsg(iconSprite, rare, itemName, itemInfo, yesString, noString, yesCallback, noCallback);
    }

    public void ShowTreasureInfo(string iconSprite, int rare, string itemName, string itemInfo, string yesString, EventDelegate.Callback yesCallback)
    {
        _yesNoWithIconDescriptionUi.ShowMsg(iconSprite, rare, itemName, itemInfo, yesString, yesCallback);
    }

    public void Closed()
    {
        CloseAll();
        _isShowing = false;
    }

    /// <summary>
    /// Only clears the flag; the dialogs stay up until the next Update either finds the queue empty
    /// and calls CloseAll or shows the next message.
    /// </summary>
    public void Closed_MainThread()
    {
        _isShowing = false;
    }

    private void CloseGiftLotteryUI()
    {
        UnitySingleton<UIManager>.Instance.HideUI(UIType.GiftLottery);
    }
}
