// Stand-in for the UPoint payment SDK (UPointSDK): billing not rebuilt; nothing is bought.
using UnityEngine;

public class UPointSDK
{
    public static void BuyItem(string secretToken, string trxId, string amount, string storeId, string callbackUrl)
    {
        Debug.Log("UPointSDK.BuyItem " + trxId + " " + storeId + " " + amount + ": billing not supported");
    }
}
