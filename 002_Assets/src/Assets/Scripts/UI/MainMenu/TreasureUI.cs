/*
 * Drives a three-slot treasure panel. On enable it loads the unlock rules for the center and right
 * slots (once only), fills the owned and max capacity labels, and subscribes to "Treasures"
 * changes. It then sets every slot's state. The left slot is always unlocked. The center and right
 * slots are unlocked only when their GameManager slot flag equals 1. Otherwise each shows a coin
 * lock or a diamond lock, depending on whether the player meets that slot's unlock condition. The
 * subscription made in OnEnable is removed in OnDisable, so panel refreshes from data changes
 * happen only while the object is enabled.
 */
using UnityEngine;
using SpeedRunning.Config;
using Assets.Scripts.Button_Commands;
using System.Collections.Generic;

public class TreasureUI : MonoBehaviour
{
    [SerializeField]
    private TreasureUISubpanel leftPanel;

    [SerializeField]
    private TreasureUISubpanel centerPanel;

    [SerializeField]
    private TreasureUISubpanel rightPanel;

    [SerializeField]
    private UILabel TreasureBoxMaxCapacityLabel;

    [SerializeField]
    private UILabel TreasureBoxOwnedCapacityLabel;

    /// <summary>
    /// Unlock rules for the center and right slots. They are fetched lazily in OnEnable and kept
    /// across later enable cycles.
    /// </summary>
    private UnlockData unlockDataCenter;
    private UnlockData unlockDataRight;
    /// <summary>
    /// Row ids into the Unlock data table for the center and right slot rules.
    /// </summary>
    private ushort unlockDataCenterId = 2;
    private ushort unlockDataRightId = 3;
    private ushort expandTreasureBoxDataId = 4;

    void OnEnable()
    {
        // The null check reuses a cached row on later enables. `as` yields null when the row is
        // not UnlockData, so the lookup runs again next time.
        if (unlockDataCenter == null)
        {
            unlockDataCenter = DataTableManager.GetData(EnumDataTables.Unlock, unlockDataCenterId) as UnlockData;
        }
        if (unlockDataRight == null)
        {
            unlockDataRight = DataTableManager.GetData(EnumDataTables.Unlock, unlockDataRightId) as UnlockData;
        }

        // These labels are set only here; TreasureUpdate reruns the panel check but does not
        // rewrite them.
        TreasureBoxOwnedCapacityLabel.text = UnitySingleton<GameManager>.Instance.TreasureCount.ToString();
        TreasureBoxMaxCapacityLabel.text = UnitySingleton<GameManager>.Instance.TreasureBoxCapacity.ToString();

        // Paired with StopWatchingValue in OnDisable, which passes the same key and method so the
        // same handler is removed.
        UnitySingleton<GameManager>.Instance.WatchingValue("Treasures", TreasureUpdate);

        //refresh panels
        checkPanelsStates();
    }

    void OnDisable()
    {
        UnitySingleton<GameManager>.Instance.StopWatchingValue("Treasures", TreasureUpdate);
    }

    void Start()
    {
    
    }

    void Update()
    {

    }

    void checkPanelsStates()
    {
        // Unlock hides the icon and description, and RefreshPanel then re-shows them through
        // SetTreasureData. The order Unlock-then-refresh matters for every slot.
        leftPanel.Unlock();

        Treasure t_data = UnitySingleton<GameManager>.Instance.GetCurrentEquipedTreasure(0);
        RefreshPanel(TagConst.TreasureShopGroups[0], t_data);


        //center panel
        if (UnitySingleton<GameManager>.Instance.TreasureUseSlot2 == 1)
        {
            centerPanel.Unlock();

            t_data = UnitySingleton<GameManager>.Instance.GetCurrentEquipedTreasure(1);
            RefreshPanel(TagConst.TreasureShopGroups[1], t_data);

        }
        else
        {
            checkCenterPanelUnlockForCoinBuy();
        }

        //right panel
        if (UnitySingleton<GameManager>.Instance.TreasureUseSlot3 == 1)
        {
            rightPanel.Unlock();

            t_data = UnitySingleton<GameManager>.Instance.GetCurrentEquipedTreasure(2);
            RefreshPanel(TagConst.TreasureShopGroups[2], t_data);

        }
        else
        {
            checkRightPanelUnlockForCoinBuy();
        }
    }
    /// <summary>
    /// Chooses the lock style for a locked center slot. User_level needs Level strictly above
    /// Unlockvalue: with Unlockvalue 10, level 10 still gets the diamond lock and level 11 gets the
    /// coin lock. Rank_level compares rankData.Count - 1: five entries give 4, which passes only
    /// when Unlockvalue is 3 or less. Any other condition type leaves isNormalCondition false, so
    /// the slot gets the diamond lock.
    /// </summary>
    void checkCenterPanelUnlockForCoinBuy()
    {
        bool isNormalCondition = false;

        switch (unlockDataCenter.UnlockConditions)
        {
            case (byte)Unlock_Conditions.User_level:
                if (UnitySingleton<GameManager>.Instance.Level > unlockDataCenter.Unlockvalue)
                {
                    isNormalCondition = true;
                }
                break;
            case (byte)Unlock_Conditions.Rank_level:
                List<RankData> rankData = UnitySingleton<GameManager>.Instance.GetRankData();
                if (rankData.Count -1 > unlockDataCenter.Unlockvalue)
                {
                    isNormalCondition = true;
                }
                break;
        }

        if(isNormalCondition)
        {
            centerPanel.CoinLock(unlockDataCenter.Unlockcost);
        }
        else
        {
            centerPanel.DiamondLock(unlockDataCenter.UnlockDiamond);
        }
    }

    /// <summary>
    /// Same rule as the center check, applied to unlockDataRight and rightPanel.
    /// </summary>
    void checkRightPanelUnlockForCoinBuy()
    {
        bool isNormalCondition = false;

        switch (unlockDataRight.UnlockConditions)
        {
            case (byte)Unlock_Conditions.User_level:
                if (UnitySingleton<GameManager>.Instance.Level > unlockDataRight.Unlockvalue)
                {
                    isNormalCondition = true;
                }
                break;
            case (byte)Unlock_Conditions.Rank_level:
                List<RankData> rankData = UnitySingleton<GameManager>.Instance.GetRankData();
                if (rankData.Count - 1 > unlockDataRight.Unlockvalue)
                {
                    isNormalCondition = true;
                }
                break;
        }

        if (isNormalCondition)
        {
            rightPanel.CoinLock(unlockDataRight.Unlockcost);
        }
        else
        {
            rightPanel.DiamondLock(unlockDataRight.UnlockDiamond);
        }
    }
    /// <summary>
    /// These three only switch a panel to its unlocked visuals; they do not set its treasure data.
    /// </summary>
    public void LeftPanelUnlock()
    {
        leftPanel.Unlock();
    }

    public void CenterPanelUnlock()
    {
        centerPanel.Unlock();
    }

    public void RightPanelUnlock()
    {
        rightPanel.Unlock();
    }

    public void RefreshAllPanels()
    {
        // Refreshes all three slots whatever their lock state. The loop bound of 3 matches the
        // three panels and the first three TreasureShopGroups entries.
        for (int indx = 0; indx < 3; indx++)
        {
            Treasure t_data = UnitySingleton<GameManager>.Instance.GetCurrentEquipedTreasure(indx);
            RefreshPanel(TagConst.TreasureShopGroups[indx], t_data);
        }
    }
    //uibutton onclick use
    public void RefreshPanel(string whichPanel, Treasure tData)
    {
        // Matched by exact string; a name other than group1, group2 or group3 changes nothing. A
        // null tData hides that panel's icon and description.
        switch (whichPanel)
        {
            case "group1":
                leftPanel.SetTreasureData(tData);
                break;
            case "group2":
                centerPanel.SetTreasureData(tData);
                break;
            case "group3":
                rightPanel.SetTreasureData(tData);
                break;
        }
    }

    /// <summary>
    /// The payload is ignored; any "Treasures" change reruns the full state check for all slots.
    /// </summary>
    void TreasureUpdate(object obj)
    {
        //refresh panels
        checkPanelsStates();
    }

    /// <summary>
    /// Passes UIButton.current, the button whose event is currently firing, so this is meant to be
    /// called from a UIButton handler.
    /// </summary>
    public void TreasureSlotUnlock()
    {
        ICommand cmd = new CheckTreasureSlotUnlockCmd(UIButton.current);

        cmd.Do();
    }
}
