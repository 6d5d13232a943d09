/*
 * Holds the basic show/hide command plus the level-up, sell and unlock commands for characters,
 * skateboards and treasures. Most of them capture their target when constructed, either from
 * components above the clicked UIButton or from constructor arguments. Do later checks the target
 * against the player's current balance from GameManager.GetPlayerDataValue. When the balance
 * covers the cost, the matching ServerRequest call is made; for slot unlocking this happens only
 * through a confirmation dialog. Otherwise SharedMsgUI shows a not-enough-coin or not-enough-jewel
 * message. Balances are cast to uint and compared inclusively, so a balance equal to the cost is
 * enough.
 */
using Assets.Scripts.Button_Commands;

/// <summary>
/// Open or Close a specific UI
/// </summary>
public class OpenCloseUICmd : ICommand
{
    /// <summary>
    /// True makes Do call UIManager.ShowUI and false makes it call HideUI, both for _uiType.
    /// </summary>
    private bool _open;
    private UIType _uiType;

    public OpenCloseUICmd(bool open, UIType type)
    {
        _open = open;
        _uiType = type;
    }

    public void Do()
    {
        if (_open)
        {
            UnitySingleton<UIManager>.Instance.ShowUI(_uiType);
        }
        else
        {
            UnitySingleton<UIManager>.Instance.HideUI(_uiType);
        }
    }
}

namespace Assets.Scripts.Button_Commands
{
    using UnityEngine;

    /// 確認這次點擊是否可以進行進去升級的動作
    /// 
    public class CheckLevelUpCharacterCmd : ICommand
    {
        /// <summary>
        /// Captured once from the CharacterInfoUI above the button when the command is built, so Do
        /// acts on the character shown at that moment.
        /// </summary>
        private Character _character;

        public CheckLevelUpCharacterCmd(UIButton button)
        {
            if (button != null)
            {
                CharacterInfoUI characterInfoUi = button.GetComponentInParent<CharacterInfoUI>();
                if (characterInfoUi != null)
                {
                    _character = characterInfoUi.Character;
                }
            }
        }

        /// 點擊之後的動作
        /// 
        private void LevelUp()
        {
            // Only the character ID is sent; Do has already compared coins against NextCost before
            // this runs.
            UnitySingleton<ServerRequest>.Instance.LevelUpCharacter(_character.ID);
        }

        /// 確認是否可以進行進去升級的動作
        /// 
        public void Do()
        {
            // With no character, for instance when the button was null or had no CharacterInfoUI
            // parent, the click does nothing.
            if (_character == null)
            {
                return;
            }

            // Example: 500 GoldCoin against a NextCost of 500 passes because the test is >=, while
            // 499 shows the not-enough-coin message instead.
            bool hasEnoughCoin = (uint)(UnitySingleton<GameManager>.Instance.GetPlayerDataValue("GoldCoin")) >= _character.NextCost;
            if (hasEnoughCoin)
            {
                LevelUp();
            }
            else
            {
                SharedMsgUI.Instance.ShowNotEnoughCoin();
            }
        }
    }

    public class CheckLevelUpSkateboardCmd : ICommand
    {
        /// <summary>
        /// Taken from a PetUIModel above the button when there is one, otherwise from a PetInfoUI,
        /// so the same command serves both a list entry and the info panel.
        /// </summary>
        private Skateboard _skateboard;

        public CheckLevelUpSkateboardCmd(UIButton button)
        {
            if (button != null)
            {
                PetUIModel Model = button.GetComponentInParent<PetUIModel>();
                if (Model != null)
                {
                    _skateboard = Model.Skateboard;
                }
                else
                {
                    PetInfoUI Info = button.GetComponentInParent<PetInfoUI>();
                    if (Info != null)
                    {
                        _skateboard = Info.Skateboard;
                    }
                }
            }
        }

        private void LevelUp()
        {
            UnitySingleton<ServerRequest>.Instance.LevelUpSkateboard(_skateboard.ID);
        }

        public void Do()
        {
            if (_skateboard == null)
            {
                return;
            }

            // This is the same inclusive GoldCoin test used for characters, here against the
            // skateboard's NextCost.
            bool hasEnoughCoin = (uint)(UnitySingleton<GameManager>.Instance.GetPlayerDataValue("GoldCoin")) >= _skateboard.NextCost;
            if (hasEnoughCoin)
            {
                LevelUp();
            }
            else
            {
                SharedMsgUI.Instance.ShowNotEnoughCoin();
            }
        }
    }

    public class CheckLevelUpTreasureCmd : ICommand
    {
        private Treasure _Treasure;
        /// <summary>
        /// Chooses both the currency tested in Do and the number sent to the server, since LevelUp
        /// casts it to ushort.
        /// </summary>
        private Treasure.UpgradeType _Upgradetype;

        public CheckLevelUpTreasureCmd(Treasure selectedTreasure, Treasure.UpgradeType upgradetype)
        {
            _Treasure = selectedTreasure;
            _Upgradetype = upgradetype;
        }

        private void LevelUp()
        {
            UnitySingleton<ServerRequest>.Instance.LevelUpTreasure(_Treasure.ID, (ushort)_Upgradetype);
        }

        public void Do()
        {
            if (_Treasure == null)
            {
                return;
            }

            // Stops at GameConfig.MaxTreasureLevel before any cost is checked, so a maxed treasure
            // produces neither a request nor a message.
            if (_Treasure.Level >= SpeedRunning.Config.GameConfig.MaxTreasureLevel)
            {
                return;
            }

            bool isComponentCanAfford = false;
            // Diamond upgrades test Jewel against NextDiamondCost, and coin upgrades test GoldCoin
            // against NextGoldCost. Any other value leaves the flag false, and the switch below
            // then shows no message either.
            switch (_Upgradetype)
            {
                case Treasure.UpgradeType.DiamondUpgrade:
                    isComponentCanAfford = (uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("Jewel") >= _Treasure.NextDiamondCost;
                    break;
                case Treasure.UpgradeType.CoinUpgrade:
                    isComponentCanAfford = (uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("GoldCoin") >= _Treasure.NextGoldCost;
                    break;
            }

            if (isComponentCanAfford)
            {
                LevelUp();
            }
            else
            {
                switch (_Upgradetype)
                {
                    case Treasure.UpgradeType.DiamondUpgrade:
                        SharedMsgUI.Instance.ShowNotEnoughJewel();
                        break;
                    case Treasure.UpgradeType.CoinUpgrade:
                        SharedMsgUI.Instance.ShowNotEnoughCoin();
                        break;
                }
            }
        }
    }

    public class CheckSellTreasureCmd : ICommand
    {
        private Treasure _Treasure;

        public CheckSellTreasureCmd(Treasure selectedTreasure)
        {
            _Treasure = selectedTreasure;
        }

        private void SellIt()
        {
            UnitySingleton<ServerRequest>.Instance.SellTreasure(_Treasure.ID);
        }

        /// <summary>
        /// Sends the sell request straight away. Unlike the level-up commands, it does no balance
        /// test or confirmation of its own.
        /// </summary>
        public void Do()
        {
            SellIt();
        }
    }

    public class CheckTreasureSlotUnlockCmd : ICommand
    {
    #region Private Variables
        /// <summary>
        /// Type and cost are copied from the TreasureSlotUnlockButton at construction, so later
        /// changes on the button do not reach an existing command.
        /// </summary>
        private TreasureSlotUnlockButton.ButtonUnlockType _buttonUnlockType;
        private ushort _unlockCost;
        /// <summary>
        /// Slot number taken from the button tag: group1, group2 and group3 give 1 to 3. Any other
        /// tag leaves it at 0, which is still what UnlockIt sends.
        /// </summary>
        private int unlockSlot;
    #endregion

        public CheckTreasureSlotUnlockCmd(UIButton button)
        {
            if (button != null)
            {
                switch (button.tag)
                {
                    case "group1":
                        unlockSlot = 1;
                        break;
                    case "group2":
                        unlockSlot = 2;
                        break;
                    case "group3":
                        unlockSlot = 3;
                        break;
                }
                // Reads the TreasureSlotUnlockButton on the clicked button itself, not in its
                // parents.
                TreasureSlotUnlockButton tempButton = button.GetComponent<TreasureSlotUnlockButton>();
                _buttonUnlockType = tempButton.CurrentUnlockType;
                _unlockCost = tempButton.UnlockCost;
            }
        }

        private void UnlockIt()
        {
            // Sends the unlock type as its ushort value together with the slot number.
            UnitySingleton<ServerRequest>.Instance.TreasureSlotUnlock((ushort)_buttonUnlockType, unlockSlot);
        }

        public void Do()
        {
            bool isComponentCanAfford = false;
            // Diamond unlocks test Jewel and coin unlocks test GoldCoin, both against the same
            // _unlockCost; for example, a cost of 50 with 49 Jewel fails.
            switch (_buttonUnlockType)
            {
                case global::TreasureSlotUnlockButton.ButtonUnlockType.DiamondType:
                    isComponentCanAfford = (uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("Jewel") >= _unlockCost;
                    break;
                case global::TreasureSlotUnlockButton.ButtonUnlockType.CoinType:
                    isComponentCanAfford = (uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("GoldCoin") >= _unlockCost;
                    break;
            }

            if (isComponentCanAfford)
            {
                string content = DataTableManager.GetString((ushort)5068);
                string title = DataTableManager.GetString((ushort)5067);
                string contentInsert = string.Empty;

                // The cost is formatted into a currency-specific string-table text, which becomes
                // the first argument of the dialog.
                switch (_buttonUnlockType)
                {
                    case global::TreasureSlotUnlockButton.ButtonUnlockType.DiamondType:
                        contentInsert = string.Format(DataTableManager.GetString((ushort)5386), _unlockCost);
                        break;
                    case global::TreasureSlotUnlockButton.ButtonUnlockType.CoinType:
                        contentInsert = string.Format(DataTableManager.GetString((ushort)5394), _unlockCost);
                        break;
                }
                // UnlockIt goes to the dialog as a callback instead of being called here, so the
                // unlock request is sent only if the dialog invokes it.
                SharedMsgUI.Instance.ShowMsg(contentInsert, content, title, UnlockIt, null);
            }
            else
            {
                // Unlike the affordability switch, this else branch treats every non-diamond type
                // as coins.
                if (_buttonUnlockType == global::TreasureSlotUnlockButton.ButtonUnlockType.DiamondType)
                {
                    SharedMsgUI.Instance.ShowNotEnoughJewel();
                }
                else
                {
                    SharedMsgUI.Instance.ShowNotEnoughCoin();
                }
            }
        }
    }
}
