// Stand-in for MiracleSDK's native platform side (sign-in, billing and ad wall): initializes, never signs in, never takes a payment, shows no ad.
public static class MiracleSDKNative
{
    private static bool attached;

    // Answers the MiracleSDK.CallSDK* events as the platform would; the host calls this once at start.
    public static void Attach()
    {
        if (attached) return;
        attached = true;
        MiracleSDK.CallSDKInit += appkey => MiracleSDK.SDKCallInitialized(true);
        MiracleSDK.CallSDKLogin += () => MiracleSDK.SDKCallLoggedin(false);
        MiracleSDK.CallSDKOpenStore += comment => MiracleSDK.SDKCallStoreClosed();
        MiracleSDK.CallSDKPurchaseGoods += (goodsKey, amount, comment, callbackID) => MiracleSDK.SDKCallStoreClosed();
        MiracleSDK.CallSDKOpenADWall += comment => UnityEngine.Debug.Log("MiracleSDK.OpenADWall: no ad to show");
    }
}
