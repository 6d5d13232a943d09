/*
 * Fills one treasure's icon card. It sets the rarity state, the icon sprite, a level label, the
 * name, and the current skill text. The second line shows either the next skill's text or a
 * max-level string, depending on the reachedMaxLv flag from the caller.
 */
using UnityEngine;

public class TreasureUpgradeIconUI : MonoBehaviour
{
    private const ushort LevelStringId = 5354;
    private const ushort MaxLevelStringId = 5396;

    public UISprite IconSprite;
    public UILabel IconName;
    public UILabel SkillInfoLabel;
    public UILabel NextSkillInfoLabel;
    public UILabel TreasureLvlLabel;

    [SerializeField]
    MultiStateSprite icon_Lv;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RefreshUI(Treasure tData, bool reachedMaxLv)
    {
        icon_Lv.gameObject.SetActive(true);
        icon_Lv.SetState(tData.Rare);

        string iconName = tData.Icon;
        IconSprite.spriteName = iconName;

        // Level 1 shows no level text. Higher levels show Level - 1 through the format string, so
        // Level 3 is shown with 2.
        if (tData.Level == 1)
        {
            TreasureLvlLabel.text = string.Empty;
        }
        else
        {
            TreasureLvlLabel.text = string.Format(DataTableManager.GetString(LevelStringId), tData.Level - 1);
        }

        IconName.text = DataTableManager.GetString(tData.TreasureNAME);

        // At max level, NextSkill is not read; the second line shows the max-level string instead.
        if (reachedMaxLv)
        {
            SkillInfoLabel.text = DataTableManager.GetString(tData.Skill.SkillInfo);
            NextSkillInfoLabel.text = DataTableManager.GetString(MaxLevelStringId);
        }
        else
        {
            SkillInfoLabel.text = DataTableManager.GetString(tData.Skill.SkillInfo);
            NextSkillInfoLabel.text = DataTableManager.GetString(tData.NextSkill.SkillInfo);
        }
    }
}
