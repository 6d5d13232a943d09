/*
 * Opens the payment platform selection UI when GameManager reports billing support. Otherwise it
 * hides the shared loading indicator and shows a fixed English message under a title read from the
 * string table.
 */
using Assets.Scripts.Button_Commands;

public class ShowJewelShopUICmd : ICommand
{
#region Private Variables
    private const ushort NotSupportBillingStringId = 5312;
#endregion

    public ShowJewelShopUICmd()
    {

    }

    public void Do()
    {
        if (!UnitySingleton<GameManager>.Instance.IsBillingSupported)
        {
            billingNotSupport();
            return;
        }
        new OpenCloseUICmd(true, UIType.PaymentPlatformSelectUI).Do();
    }

    private void billingNotSupport()
    {
        SharedMsgUI.Instance.ShowLoading(false);

        string sharedMsgUiTitle = DataTableManager.GetString((ushort)5068);
        SharedMsgUI.Instance.ShowMsg(
            "Please set up Google Play account before purchasing Diamonds!",
            sharedMsgUiTitle, null);
    }
}
