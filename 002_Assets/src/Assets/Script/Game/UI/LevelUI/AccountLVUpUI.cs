/*
 * Shows a level-up popup for the account and hides it again after DisplayDuration seconds.
 * UpdateDate fills its labels with the old and new level and the bonuses from the LV table for
 * every level gained.
 */
using UnityEngine;
using SpeedRunning.Config;

public class AccountLVUpUI : MonoBehaviour {

    [SerializeField]
    private UILabel OldLevelLabel;

    [SerializeField]
    private UILabel NewLevelLabel;

    [SerializeField]
    private UILabel JewelBonusLabel;

    [SerializeField]
    private UILabel CoinBonusLabel;

    [SerializeField]
    private UILabel HPBonusLabel;

    [SerializeField]
    private UILabel TextCongradulation;
    [SerializeField]
    private UILabel TextLevelupReward;

    /// <summary>
    /// This is the absolute Time.time at which Update hides the popup, and OnEnable sets it again
    /// each time the popup is shown.
    /// </summary>
    private float hideTime;
    public float DisplayDuration;

	// Use this for initialization
	void Start () {
		
	}
	
    void OnEnable()
    {
        hideTime = Time.time + DisplayDuration;
    }

	// Update is called once per frame
	void Update () {

        if (Time.time > hideTime)
        {
            gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// The method adds up the diamond and gold bonuses of each level row after oldLV, up to and
    /// including newLV. For example, oldLV 3 and newLV 5 sum rows 4 and 5. When newLV is not above
    /// oldLV the loop is skipped and every bonus shows 0.
    /// </summary>
    public void UpdateDate(int oldLV, int newLV)
    {
        uint totalDiamond = 0;
        uint totalGold = 0;
        float totalHP = 0.0f;
        for (int i = oldLV + 1; i <= newLV; ++i)
        {
            LVData data = DataTableManager.GetData(EnumDataTables.LV, i) as LVData;
            totalDiamond += data.DiamondBonus;
            totalGold += data.GoldBonus;
            // HP is assigned, not added, so it ends up holding the PlayerLvHp of the newest level
            // only.
            totalHP = data.PlayerLvHp;
        }

        if (OldLevelLabel)
        {
            OldLevelLabel.text = oldLV.ToString();
        }

        if (NewLevelLabel)
        {
            NewLevelLabel.text = newLV.ToString();
        }
      
        if (JewelBonusLabel)
        {
            JewelBonusLabel.text = totalDiamond.ToString();
        }

        if (CoinBonusLabel)
        {
            CoinBonusLabel.text = totalGold.ToString();
        }

        if (HPBonusLabel)
        {
            // The "0.#%" format scales by 100 and keeps at most one decimal, so 0.125 is shown as
            // "12.5%".
            HPBonusLabel.text = string.Format(string.Format("{0:0.#%}", totalHP));
        }
    }
}
