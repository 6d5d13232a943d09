/*
 * Command for a coin shop item. Do checks Jewel against the item's DiamondPrice and opens a
 * confirm dialog. Accepting runs BuyIt, which sends the request, closes that dialog and shows a
 * timed message. That message's callback reads the server reply and then shows a result dialog.
 */
using UnityEngine;

namespace Assets.Scripts.Button_Commands
{
    public class CheckBuyCoinCmd : ICommand
    {
        /// <summary>
        /// The same string id is used by CheckBuyHeartCmd; only the currency label argument
        /// differs.
        /// </summary>
        private const ushort BuyCoinDoubleCheckStringId = 5307;
        #region Fields
        private ShopItemModel _shopItemModel;

        #endregion

        #region Ctor
        public CheckBuyCoinCmd(UIButton button)
        {
            if (button != null)
            {
                _shopItemModel = button.GetComponentInParent<ShopItemModel>();
            }
        }

        #endregion

        #region Methods
        private void BuyIt()
        {
            UnitySingleton<ServerRequest>.Instance.BuyCoin(_shopItemModel.StoreData.ID);
            SharedMsgUI.Instance.Closed();
            // GetResponse runs only from this callback, not directly after BuyCoin.
            SharedMsgUI.Instance.ShowMsg(DataTableManager.GetString((ushort)5308), 30f, () =>
            {
                UnitySingleton<ServerRequest>.Instance.GetResponse();
                string content = DataTableManager.GetString((ushort)5220);
                string btnCaption = DataTableManager.GetString(YesNoOption.Yes);
                SharedMsgUI.Instance.ShowMsg(content, btnCaption, null);
            });

        }

        public void Do()
        {
            if (_shopItemModel == null)
            {
                return;
            }

            // When the player is short, no dialog is offered and the method returns.
            if ((uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("Jewel") < _shopItemModel.StoreData.DiamondPrice)
            {
                SharedMsgUI.Instance.ShowNotEnoughJewel();
                return;
            }

            // The arguments in order are the price, the goods amount, a currency label and the
            // gift points.
            string message = string.Format(
                DataTableManager.GetString((ushort) BuyCoinDoubleCheckStringId),
                _shopItemModel.StoreData.DiamondPrice,
                _shopItemModel.StoreData.Goods,
                DataTableManager.GetString((ushort)5158),
                _shopItemModel.StoreData.GiftPoints);
            string callbackMessage = DataTableManager.GetString((ushort)5068);
            string no = DataTableManager.GetString((ushort)5067);
            SharedMsgUI.Instance.ShowMsg(message, callbackMessage, no, BuyIt, null);

        }
        #endregion

    }
}
