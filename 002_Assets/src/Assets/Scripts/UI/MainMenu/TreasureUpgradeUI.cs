/*
 * Runs the treasure upgrade page. It holds the currently selected treasure and shows it through
 * iconUi. When the treasure is below GameConfig.MaxTreasureLevel, it shows the next coin and
 * diamond costs with both buttons enabled. The coin and diamond button handlers build and run a
 * CheckLevelUpTreasureCmd for that treasure. OnEnable clears the selection, so the page always
 * opens with the hint label, no icon and both buttons disabled.
 */
using UnityEngine;
using SpeedRunning.Config;
using Assets.Scripts.Button_Commands;

public class TreasureUpgradeUI : MonoBehaviour 
{
    private ushort HintStringId = 5374;

    [SerializeField]
    private TreasureUpgradeIconUI iconUi;

    [SerializeField]
    private UILabel coinCostLabel;

    [SerializeField]
    private UILabel diamondCostLabel;

    [SerializeField]
    private UILabel selectionHintLabel;

    [SerializeField]
    private UIButton coinUpgradeButton;

    [SerializeField]
    private UIButton diamondUpgradeButton;

    /// <summary>
    /// Null means nothing is selected. It is assigned only by a non-null RefreshIconUI call and
    /// cleared in OnEnable.
    /// </summary>
    Treasure m_currentSelectedTreasure;

    void OnEnable()
    {
        iconUi.gameObject.SetActive(false);
        selectionHintLabel.gameObject.SetActive(true);
        selectionHintLabel.text = DataTableManager.GetString(HintStringId);

        // Clearing the field first and then calling RefreshIconUI(null) puts the page in its empty
        // state: icon hidden, buttons disabled, cost labels blank.
        m_currentSelectedTreasure = null;
        RefreshIconUI(m_currentSelectedTreasure);
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void CoinUpgrade()
    {
        // Guard for calls made while nothing is selected; in that state the buttons are also
        // disabled.
        if (m_currentSelectedTreasure == null) return;

        ICommand cmd = new CheckLevelUpTreasureCmd(m_currentSelectedTreasure, Treasure.UpgradeType.CoinUpgrade);

        cmd.Do();
    }

    public void DiamondUpgrade()
    {
        if (m_currentSelectedTreasure == null) return;
        ICommand cmd = new CheckLevelUpTreasureCmd(m_currentSelectedTreasure, Treasure.UpgradeType.DiamondUpgrade);

        cmd.Do();
    }

    public void RefreshIconUI(Treasure tData)
    {
        // A null argument resets the visuals but leaves m_currentSelectedTreasure as it was, so
        // any earlier selection remains the upgrade target.
        if (tData == null)
        {
            iconUi.gameObject.SetActive(false);
            selectionHintLabel.gameObject.SetActive(true);

            coinUpgradeButton.isEnabled = false;
            diamondUpgradeButton.isEnabled = false;

            coinCostLabel.text = string.Empty;
            diamondCostLabel.text = string.Empty;

            return;
        }

        m_currentSelectedTreasure = tData;
        selectionHintLabel.gameObject.SetActive(false);

        bool reachedMaxLv = false;

        // At or above the cap, both buttons are disabled and the costs blanked. The icon card is
        // told it is at max, so it skips the next-skill text.
        if (tData.Level >= GameConfig.MaxTreasureLevel)
        {
            coinUpgradeButton.isEnabled = false;
            diamondUpgradeButton.isEnabled = false;

            coinCostLabel.text = string.Empty;
            diamondCostLabel.text = string.Empty;

            reachedMaxLv = true;
        }
        else
        {
            coinCostLabel.text = m_currentSelectedTreasure.NextGoldCost.ToString();
            diamondCostLabel.text = m_currentSelectedTreasure.NextDiamondCost.ToString();
            coinUpgradeButton.isEnabled = true;
            diamondUpgradeButton.isEnabled = true;
        }
        iconUi.gameObject.SetActive(true);
        // Fetches the TreasureUpgradeIconUI on the same object as iconUi and hands it the
        // selection and the max-level flag.
        TreasureUpgradeIconUI iconScript = iconUi.gameObject.GetComponent<TreasureUpgradeIconUI>();
        iconScript.RefreshUI(m_currentSelectedTreasure, reachedMaxLv);
    }
}
