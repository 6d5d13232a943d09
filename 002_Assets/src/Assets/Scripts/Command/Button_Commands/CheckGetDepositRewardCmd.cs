/*
 * Turns a click on a deposit reward button into a claim. The constructor finds the
 * DepositItemModel above the button. Do then compares the player's DepositMoney with the reward's
 * reward_parameter. Only when the money is at least as large does GetIt send the claim request and
 * show a message. That message carries OpenReceipt as its callback, which reads the server
 * response and shows a second message.
 */
namespace Assets.Scripts.Button_Commands
{
    using UnityEngine;
    public class CheckGetDepositRewardCmd : ICommand
    {
        private ShopItemModel _shopItemModel;
        private DepositItemModel _depositItemModel;

        /// <summary>
        /// 傳入BUTTON的component之後 取得神殿的中的對應物件
        /// </summary>
        /// <param name="button"></param>
        public CheckGetDepositRewardCmd(UIButton button)
        {
            if (button != null)
            {
                _depositItemModel = button.GetComponentInParent<DepositItemModel>();
            }
        }

        /// <summary>
        /// 核對完所有商品資訊之後 可以發送取得特定商品的
        /// </summary>
        private void GetIt()
        {
            UnitySingleton<ServerRequest>.Instance.GetDepositReward(_depositItemModel.RewardData.ID, false);
            SharedMsgUI.Instance.ShowMsg(DataTableManager.GetString(5308), 30f, OpenReceipt);
        }

        /// <summary>
        /// 收到這個訊息之後故事要開啟 收據畫面
        /// </summary>
        private void OpenReceipt()
        {
            UnitySingleton<ServerRequest>.Instance.GetResponse();
            string content = DataTableManager.GetString(5220);
            string title = DataTableManager.GetString(YesNoOption.Yes);
            SharedMsgUI.Instance.ShowMsg(content, title, null);
        }

        /// <summary>
        /// 執行這個指令之後 會發生哪些動作
        /// </summary>
        public void Do()
        {
            //看是否有存在物件
            if (_depositItemModel == null)
            {
                return;
            }

            //防堵預期之外的玩家破解
            bool isComponentCanAfford = (uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("DepositMoney") >= _depositItemModel.RewardData.reward_parameter;
            if (isComponentCanAfford)
            {
                GetIt();
            }
        }
    }

}
