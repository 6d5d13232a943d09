// Stand-in for the DataEye analytics SDK (DCCoin, DCVirtualCurrency): analytics not rebuilt; log only.
using UnityEngine;

public class DCCoin
{
    /// <summary>
    /// Only logs here; the DataEye SDK reports this coin event to its analytics.
    /// </summary>
    public static void gain(string reason, string coinType, double gain, long total)
    {
        Debug.Log("DCCoin.gain " + reason + " " + coinType + " " + gain + " total " + total);
    }

    public static void lost(string reason, string coinType, double lost, long total)
    {
        Debug.Log("DCCoin.lost " + reason + " " + coinType + " " + lost + " total " + total);
    }
}

public class DCVirtualCurrency
{
    public static void paymentSuccess(string orderId, string iapId, double currencyAmount, string currencyType, string paymentType)
    {
        Debug.Log("DCVirtualCurrency.paymentSuccess " + orderId + " " + iapId + " " + currencyAmount + " " + currencyType + " " + paymentType);
    }
}
