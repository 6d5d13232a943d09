/*
 * Lets the player choose how to pay. One route hides this panel, opens the jewel shop and
 * refreshes its items. The other opens the MiracleSDK store for the current account and routes its
 * purchase event to the server order check.
 */
using UnityEngine;

public class PaymentPlatformSelectUI : MonoBehaviour
{
    [SerializeField]
    private UIButton platformMiracleButton;

    // Use this for initialization
    void Start()
    {

    }

    private void OnEnable()
    {
        // The button is disabled whenever the SDK reports itself disabled.
        if (this.platformMiracleButton)
        {
            this.platformMiracleButton.isEnabled = MiracleSDK.Enable;
        }
    }

    public void OpenWindowsPayment()
    {
        UnitySingleton<UIManager>.Instance.HideUI(UIType.PaymentPlatformSelectUI);

        OpenCloseUICmd cmd = new OpenCloseUICmd(true, UIType.JewelShop);
        cmd.Do();

        JewelShopUI tshopUI = UnitySingleton<UIManager>.Instance.DiamondShopUI.GetComponent<JewelShopUI>();
        tshopUI.OnMarketItemsRefreshFinished(string.Empty);
    }

    public void OpenMiracleGamePayment()
    {
        if (MiracleSDK.Enable)
        {
            UnitySingleton<UIManager>.Instance.HideUI(UIType.PaymentPlatformSelectUI);

            // Removing the handler first keeps it attached only once across repeated opens.
            MiracleSDK.Purchased -= UnitySingleton<ServerRequest>.Instance.MiracleSDKCheckOrder;

            MiracleSDK.Purchased += UnitySingleton<ServerRequest>.Instance.MiracleSDKCheckOrder;

            MiracleSDK.OpenStore(UnitySingleton<GameManager>.Instance.AccountGuid);
        }
    }
}
