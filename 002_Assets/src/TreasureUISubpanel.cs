/*
 * Shows one treasure slot in one of three states: diamond-locked, coin-locked or unlocked, built
 * from small Show* helpers. SetTreasureData fills the rarity, icon, level, name and skill text for
 * an equipped treasure. TreasureUI calls a state method first and then, for unlocked slots,
 * SetTreasureData. The state methods hide the icon and description, so that order controls what
 * ends up visible.
 */
using UnityEngine;

public class TreasureUISubpanel : MonoBehaviour 
{
    public enum ButtonType
    {
        Normal,
        Diamond
    }

    [SerializeField]
    UISprite lockSprite;

    [SerializeField]
    MultiStateSprite icon_Lv;

    [SerializeField]
    TreasureIconUI iconFrame;

    [SerializeField]
    UIButton UseButton;

    [SerializeField]
    TreasureSlotUnlockButton UnlockButton;

    [SerializeField]
    UILabel TreasureNameLabel;

    [SerializeField]
    UILabel TreasureInfoLabel;

    /// <summary>
    /// The last non-null treasure given; a null call leaves it unchanged.
    /// </summary>
    Treasure t_data = null;
	
	void Start () 
    {
	    
	}

    void Update()
    { 

    }

    /// <summary>
    /// Shows the lock and the unlock button and hides the use button, icon and description.
    /// CoinLock differs only in the currency type passed to the button.
    /// </summary>
    public void DiamondLock(ushort cost)
    {
        ShowLockSprite(true);
        ShowButton(true, ButtonType.Diamond);
        ShowButton(false, ButtonType.Normal);
        ShowTreasureIcon(false);
        ShowTreasureDescription(false);

        //set unlock button values
        UnlockButton.SetButtonUnlockType(cost, TreasureSlotUnlockButton.ButtonUnlockType.DiamondType);
    }

    public void CoinLock(ushort cost)
    {
        ShowLockSprite(true);
        ShowButton(true, ButtonType.Diamond);
        ShowButton(false, ButtonType.Normal);
        ShowTreasureIcon(false);
        ShowTreasureDescription(false);

        UnlockButton.SetButtonUnlockType(cost, TreasureSlotUnlockButton.ButtonUnlockType.CoinType);
    }

    /// <summary>
    /// Leaves the icon and description hidden. They appear only when SetTreasureData later receives
    /// a non-null treasure.
    /// </summary>
    public void Unlock()
    {
        ShowLockSprite(false);
        ShowButton(false, ButtonType.Diamond);
        ShowButton(true, ButtonType.Normal);
        ShowTreasureIcon(false);
        ShowTreasureDescription(false);
    }

    public void ShowLockSprite(bool show)
    {
        lockSprite.gameObject.SetActive(show);
    }

    public void ShowTreasureDescription(bool show) // current treasure description
    {
        TreasureNameLabel.gameObject.SetActive(show);
        TreasureInfoLabel.gameObject.SetActive(show);
    }

    /// <summary>
    /// Normal maps to UseButton. Diamond maps to UnlockButton whichever currency the button
    /// currently shows.
    /// </summary>
    public void ShowButton(bool show, ButtonType buttonType)
    {
        switch (buttonType)
        {
            case ButtonType.Normal:
                UseButton.gameObject.SetActive(show);
                break;
            case ButtonType.Diamond:
                UnlockButton.gameObject.SetActive(show);
                break;
        }
    }

    public void ShowTreasureIcon(bool show)
    {
        iconFrame.gameObject.SetActive(show);
    }

    public void SetTreasureData(Treasure t)
    {
        // Null hides the rarity, icon and description but keeps the previous t_data.
        if (t == null) 
        {
            icon_Lv.gameObject.SetActive(false);
            iconFrame.gameObject.SetActive(false);
            ShowTreasureDescription(false);
            return;
        }
     
        t_data = t;
        icon_Lv.gameObject.SetActive(true);
        icon_Lv.SetState(t_data.Rare);
        iconFrame.gameObject.SetActive(true);
        iconFrame.SetSprite(t_data.Icon, true);
        // The raw Level is passed here, whereas TreasureUpgradeIconUI shows Level - 1.
        iconFrame.SetLevel(t_data.Level);
        ShowTreasureDescription(true);
            
        TreasureNameLabel.text = DataTableManager.GetString(t_data.TreasureNAME);
        TreasureInfoLabel.text = DataTableManager.GetString(t_data.Skill.SkillInfo);
    }
}
