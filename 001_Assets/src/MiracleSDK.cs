/*
 * A static bridge between game code and an outside SDK host, linked only through events. Calls
 * such as Init, Login, OpenStore, OpenADWall and PurchaseGoods just raise the matching Call*
 * event, which a subscriber must handle. That subscriber reports results back through the SDKCall*
 * methods, which raise OnInitialized, OnLoggedin, Purchased and StoreClosed. Session state lives
 * in static properties. The Raise extensions skip null delegates, so a call with no subscriber
 * does nothing.
 */
using System;

public static class MiracleSDK
{
    private static bool enable = true;

    public static event Action<bool> OnInitialized;
    public static event Action<bool> OnLoggedin;

    public static event Action<string> CallSDKInit;

    public static event Action CallSDKLogin;

    public static event Action Purchased;
    public static event Action StoreClosed;

    public static event Action<string> CallSDKOpenStore;
    public static event Action<string> CallSDKOpenADWall;
    public static event Action<string, int, string, string> CallSDKPurchaseGoods;

    public static bool IsInitialized { get; set; }

    public static bool Enable
    {
        get { return false; }
        set { enable = value; }
    }

    public static String Account { get; set; }

    public static String Id { get; set; }

    public static bool IsSignedIn { get; set; }

    public static String Token { get; set; }

    public static void SDKCallInitialized(bool result)
    {
        // IsInitialized is stored before the event is raised, so OnInitialized handlers already
        // see the new value.
        IsInitialized = result;
        OnInitialized.Raise(result);
    }

    public static void SDKCallLoggedin(bool result)
    {
        OnLoggedin.Raise(result);
    }

    public static void Init(string appkey)
    {
        CallSDKInit.Raise(appkey);
    }

    public static void Login()
    {
        CallSDKLogin.Raise();
    }

    public static void SDKCallPurchased()
    {
        Purchased.Raise();
    }

    public static void SDKCallStoreClosed()
    {
        StoreClosed.Raise();
    }

    public static void OpenStore(string comment = "")
    {
        CallSDKOpenStore.Raise(comment);
    }

    public static void OpenADWall(string comment = "")
    {
        CallSDKOpenADWall.Raise(comment);
    }

    public static void PurchaseGoods(string goodsKey, int amount = 1, string comment = null, string callbackID = null)
    {
        // The null check is written out here because only zero- and one-argument Raise overloads
        // exist, and this event takes four arguments.
        if (CallSDKPurchaseGoods != null)
            CallSDKPurchaseGoods(goodsKey, amount, comment, callbackID);
    }

    /// <summary>
    /// The delegate arrives as a parameter, so the null check and the call use the same instance.
    /// With no subscribers, the call is a no-op.
    /// </summary>
    public static void Raise(this Action action)
    {
        if (action != null)
            action();
    }

    public static void Raise<T>(this Action<T> action, T eventargs)
    {
        if (action != null)
            action(eventargs);
    }
}
