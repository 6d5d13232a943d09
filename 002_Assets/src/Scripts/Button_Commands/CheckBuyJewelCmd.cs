/*
 * Command for a jewel shop item. Once a ShopItemModel is found up the button's hierarchy, Do shows
 * a timed message whose callback opens a result dialog, and the server reply is read only when
 * that dialog's button callback runs.
 */
using UnityEngine;

namespace Assets.Scripts.Button_Commands
{
    public class CheckBuyJewelCmd : ICommand
    {
        #region Fields
        private ShopItemModel _shopItemModel;

        #endregion

        #region Ctor
        public CheckBuyJewelCmd(UIButton button)
        {
            if (button != null)
            {
                _shopItemModel = button.GetComponentInParent<ShopItemModel>();
            }
        }

        #endregion

        #region Methods
        public void Do()
        {
            if (_shopItemModel == null)
            {
                // Without a ShopItemModel nothing is shown.
                return;
            }

            SharedMsgUI.Instance.ShowMsg(DataTableManager.GetString((ushort)5308), 30f, () =>
            {
                string content = DataTableManager.GetString((ushort)5220);
                string btnCaption = DataTableManager.GetString(YesNoOption.Yes);
                SharedMsgUI.Instance.ShowMsg(content, btnCaption, () =>
                {
                    UnitySingleton<ServerRequest>.Instance.GetResponse();
                });
            });
        }
        #endregion

    }
}
