/*
 * Command for a gift package button. The constructor reads the package type from a GiftButtonUI on
 * the button itself. Do compares the player's GiftPoint with GameSetting.BuyGiftCost and shows
 * either a shortage message or a confirm dialog whose accept sends BuyGift for that package.
 */
using UnityEngine;

namespace Assets.Scripts.Button_Commands
{
    public class CheckBuyGiftCmd : ICommand
    {
        #region Fields
        private readonly ushort _whichPackage;

        #endregion

        #region Ctor
        public CheckBuyGiftCmd(UIButton button)
        {
            if (button != null)
            {
                GiftButtonUI giftButtonUi = button.GetComponent<GiftButtonUI>();
                // GetComponent searches the button object only, not its parents as the other
                // commands do. A null button leaves _whichPackage at 0.
                _whichPackage = (ushort)giftButtonUi.MyPackageType;
            }
        }
        #endregion

        #region Methods
        private void BuyIt()
        {
            UnitySingleton<ServerRequest>.Instance.BuyGift(_whichPackage);
        }

        public void Do()
        {
            bool canBuyIt = false;
            canBuyIt = (uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("GiftPoint") >= GameSetting.BuyGiftCost;

            if (!canBuyIt)
            {
                SharedMsgUI.Instance.ShowNoEnoughGiftPoint();
            }
            else
            {
                // The arguments are the fixed cost followed by two label strings, in the same
                // template as the character purchase.
                string message = string.Format(
                    DataTableManager.GetString((ushort)5216),
                    GameSetting.BuyGiftCost,
                    DataTableManager.GetString((ushort)5196),
                    DataTableManager.GetString((ushort)5156));
                string callbackMessage = DataTableManager.GetString((ushort)5068);
                string no = DataTableManager.GetString((ushort)5067);
                SharedMsgUI.Instance.ShowMsg(message, callbackMessage, no, BuyIt, null);
            }
        }
       
        #endregion

    }
}
