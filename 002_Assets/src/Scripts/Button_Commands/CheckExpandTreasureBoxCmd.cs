/*
 * Command to enlarge the treasure box. The constructor loads Unlock row 4 once. Do stops when the
 * current capacity already reaches that row's UnlockBoxs and otherwise asks for confirmation,
 * showing the row's price and amount. ExpandIt checks Jewel only after the player accepts, then
 * sends the expand request.
 */
using UnityEngine;

namespace Assets.Scripts.Button_Commands
{
    public class CheckExpandTreasureBoxCmd : ICommand
    {
        #region Fields
        private UnlockData expandTreasureBoxData;

        private ushort expandTreasureBoxDataId = 4;
        #endregion

        #region Ctor
        public CheckExpandTreasureBoxCmd()
        {
            // The row is read once per command object, so a command created before the table loads
            // keeps whatever lookup it got then.
            expandTreasureBoxData = DataTableManager.GetData(EnumDataTables.Unlock, expandTreasureBoxDataId) as UnlockData;
        }

        #endregion

        #region Methods
        private void ExpandIt()
        {
            // Money is checked here, after the dialog, whereas the shop commands check it before
            // showing theirs.
            bool canBuyIt = (uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("Jewel") >= expandTreasureBoxData.UnlockDiamond;
            if (!canBuyIt)
            {
                SharedMsgUI.Instance.ShowNotEnoughJewel();
                return;
            }

            UnitySingleton<ServerRequest>.Instance.ExpandTreasureBox();
        }

        public void Do()
        {
            // Example: capacity 20 with UnlockBoxs 20 shows the message and returns.
            if (UnitySingleton<GameManager>.Instance.TreasureBoxCapacity >= expandTreasureBoxData.UnlockBoxs)
            {
                SharedMsgUI.Instance.ShowMsg(
                    DataTableManager.GetString((ushort)5395), 
                    1f,
                    true);
                return;
            }

            string callbackMessage = DataTableManager.GetString((ushort)5068);
            string no = DataTableManager.GetString((ushort)5067);

            string message = string.Empty;
            // The template gets the diamond price first and the UnlockTreasureBox amount second.
            message = string.Format(
                DataTableManager.GetString((ushort)5389),
                expandTreasureBoxData.UnlockDiamond, expandTreasureBoxData.UnlockTreasureBox);

            SharedMsgUI.Instance.ShowMsg(message, callbackMessage, no, ExpandIt, null);
        }
        #endregion

    }
}
