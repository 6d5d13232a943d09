/*
 * Command for a treasure shop button. The constructor turns the button's tag into a group number
 * from its position in TagConst.TreasureShopGroups, and that group selects a Store table row. Do
 * first refuses when the treasure count has reached the box capacity. It then checks the balance
 * in the row's currency and shows a shortage message or a confirm dialog whose accept sends
 * BuyTreasure with the group number.
 */
using UnityEngine;

namespace Assets.Scripts.Button_Commands
{
    public class CheckBuyTreasureCmd : ICommand
    {
        #region Fields
        private readonly ushort _groupId;

        #endregion

        #region Ctor
        public CheckBuyTreasureCmd(UIButton button)
        {
            if (button != null)
            {
                int arrIdx = TagConst.TreasureShopGroups.IndexOf(button.tag);
                // The offset is 4 instead of 1: index 0 gives 4, index 2 gives 6, and a missing
                // tag still gives 0.
                _groupId = arrIdx < 0 ? (ushort) 0 : (ushort) (arrIdx + 4);
            }

        }
        #endregion

        #region Methods
        private StoreData GetStoreDataByGroupId()
        {
            ushort ID = 0;
            // A group that matches none of the three cases keeps ID at 0, so the lookup runs for
            // row 0. A null result makes Do return silently.
            switch ((GameSetting.EnumTreasureGroup)_groupId)
            {
                case GameSetting.EnumTreasureGroup.Small:
                    ID = 20;
                    break;
                case GameSetting.EnumTreasureGroup.Medium:
                    ID = 21;
                    break;
                case GameSetting.EnumTreasureGroup.Large:
                    ID = 22;
                    break;
                default:
                    break;
            }
            return DataTableManager.GetData(EnumDataTables.Store, ID) as StoreData;
        }

        private void BuyIt()
        {
            UnitySingleton<ServerRequest>.Instance.BuyTreasure(_groupId);
        }

        public void Do()
        {
            StoreData storeData = GetStoreDataByGroupId();
            if(storeData == null)
            {
                return;
            }

            // Capacity is checked before money. Example: 10 treasures with capacity 10 shows the
            // message string with 1f and true, and nothing is offered.
            if (UnitySingleton<GameManager>.Instance.TreasureCount >= UnitySingleton<GameManager>.Instance.TreasureBoxCapacity)
            {
                SharedMsgUI.Instance.ShowMsg(
                    DataTableManager.GetString((ushort)5395),
                    1f, 
                    true);
                return;
            }

            bool canBuyIt = false;
            // Both currencies are compared against DiamondPrice01. Any other moneyType leaves
            // canBuyIt false and falls through to the coin shortage message.
            switch (storeData.moneyType)
            {
                case (int)GameSetting.EnumMoneyType.Jewel:
                    canBuyIt = ((uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("Jewel")) >= storeData.DiamondPrice01;
                    break;
                case (int)GameSetting.EnumMoneyType.Coin:
                    canBuyIt = ((uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("GoldCoin")) >= storeData.DiamondPrice01;
                    break;
            }
            if (!canBuyIt)
            {
                if (storeData.moneyType == (int) GameSetting.EnumMoneyType.Jewel)
                {
                    SharedMsgUI.Instance.ShowNotEnoughJewel();
                }
                else
                {
                    SharedMsgUI.Instance.ShowNotEnoughCoin();
                }
            }
            else
            {
                // The arguments are the price, a currency label chosen by moneyType, and the row's
                // name string, the same order as in the skateboard command.
                string message = string.Format(
                    DataTableManager.GetString((ushort)5216),
                    storeData.DiamondPrice01,
                    storeData.moneyType == (int)GameSetting.EnumMoneyType.Jewel
                        ? DataTableManager.GetString((ushort)5159)
                        : DataTableManager.GetString((ushort)5158),
                        DataTableManager.GetString(storeData.StoreNAME));
                string callbackMessage = DataTableManager.GetString((ushort)5068);
                string no = DataTableManager.GetString((ushort)5067);
                SharedMsgUI.Instance.ShowMsg(message, callbackMessage, no, BuyIt, null);
            } 
        }
        #endregion

    }
}
