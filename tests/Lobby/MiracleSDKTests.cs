/*
 * Checks that every SDK call answers at once with fixed outcomes. The SDK initializes, login
 * fails, and each store call only closes the store without a purchase. Afterwards the SDK stays
 * initialized, not signed in and not enabled.
 */
using System.Collections.Generic;
using Xunit;

namespace Tests.Lobby
{
    public class MiracleSDKTests
    {
        [Fact]
        public void SDKCallsAnswerInitializedNotSignedInAndUnpaid()
        {
            // The native side is attached before any handler is added or any call is made.
            MiracleSDKNative.Attach();
            var seen = new List<string>();
            MiracleSDK.OnInitialized += ok => seen.Add("initialized " + ok);
            MiracleSDK.OnLoggedin += ok => seen.Add("loggedin " + ok);
            MiracleSDK.Purchased += () => seen.Add("purchased");
            MiracleSDK.StoreClosed += () => seen.Add("store closed");

            MiracleSDK.Init("appkey");
            MiracleSDK.Login();
            MiracleSDK.OpenStore();
            MiracleSDK.PurchaseGoods("coin100");
            MiracleSDK.OpenADWall();

            // Five calls give four events. Init succeeds, login reports false, and two of the
            // store calls each raise StoreClosed, while Purchased never fires.
            Assert.Equal(new[] { "initialized True", "loggedin False", "store closed", "store closed" }, seen);
            Assert.True(MiracleSDK.IsInitialized);
            Assert.False(MiracleSDK.IsSignedIn);
            Assert.False(MiracleSDK.Enable);
        }
    }
}
