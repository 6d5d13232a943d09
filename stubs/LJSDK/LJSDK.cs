// Stand-in for the LJ channel login and payment SDK (LJSDK): not rebuilt; login fails and payment is refused
// unless a test itself sets LJSDK.TestPaymentSucceeds.
using System;
using UnityEngine;

public class LJSDK
{
    public static Action<bool, string> OnLogined;
    public static Action<bool, string> OnPayed;
    public static bool isLogin;
    // Set only by a test's own call; nothing else turns it on.
    public static bool TestPaymentSucceeds;

    static LJSDK s_instance = new LJSDK();

    public static LJSDK Instance { get { return s_instance; } }

    public void Login()
    {
        if (OnLogined != null)
            OnLogined(false, "{\"failtips\":\"LJSDK login is not available\"}");
    }

    public void pay(int price, string itemName, int count, string callbackInfo, string callbackUrl)
    {
        Debug.Log("LJSDK.pay " + price + " " + itemName + " x" + count + " " + callbackInfo);
        if (OnPayed != null)
            OnPayed(TestPaymentSucceeds, TestPaymentSucceeds ? "paid" : "billing not supported");
    }
}
