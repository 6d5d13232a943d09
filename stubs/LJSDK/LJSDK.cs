// Stand-in for the LJ channel login and payment SDK (LJSDK): not rebuilt; login fails and payment is refused.
using System;
using UnityEngine;

public class LJSDK
{
    public static Action<bool, string> OnLogined;
    public static Action<bool, string> OnPayed;
    public static bool isLogin;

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
            OnPayed(false, "billing not supported");
    }
}
