/*
 * Fills a pet-and-skateboard card from a Skateboard. It sets the name, rarity sprite, both icons,
 * level and the optional attack and skill texts. It marks the card as selected when its ID matches
 * GameManager's CurrentSkateboard, and it fills up to three coloured skill slots from the Skill
 * table.
 */
using System.Text;
using UnityEngine;

public class PetUIModel : MonoBehaviour
{
    /// <summary>
    /// String-table ids for the text on the selected and not-selected markers.
    /// </summary>
    private const ushort SelectedStringId = 5053;
    private const ushort NotSelectStringId = 5052;

    #region Shared：用于所有UI界面的数据

    public UILabel NameLabel;
    public UISprite RareSprite;
    public UI2DSprite PetSprite;
    public UI2DSprite SkateboardSprite;
    public UILabel LeveLabel;
    public UILabel AtkLabel;
    public UILabel SkillNameLabel;
    public UILabel SkillIntoLabel;
    public GameObject SelectedGameObject;
    public GameObject NotSelectGameObject;
    /// <summary>
    /// Default to empty arrays, so the skill loops do nothing when none are assigned in the
    /// inspector.
    /// </summary>
    public UILabel[] SkillNames = new UILabel[0];
    public UISprite[] SkillIcons = new UISprite[0];

    public Skateboard Skateboard { get; private set; }

    public void SetSkateboardData(Skateboard skateboard)
    {
        // A null argument returns at once, leaving the card as it was.
        if (skateboard == null) return;
        this.Skateboard = skateboard;
        this.NameLabel.text = skateboard.SkateboardNAME;
        this.RareSprite.spriteName = skateboard.SkateboardRareSpriteName;
        this.SkateboardSprite.sprite2D = SpriteResourceLoader.GetSkateboardIcon2DSprite(skateboard);
        this.PetSprite.sprite2D = SpriteResourceLoader.GetPetIcon2DSprite(skateboard);
        this.LeveLabel.text = skateboard.Level.ToString();
        if (AtkLabel) AtkLabel.text = skateboard.Atk.ToString();
        // Skill is read without a null check whenever these optional labels are present.
        if (SkillNameLabel) SkillNameLabel.text = DataTableManager.GetString(skateboard.Skill.SkillName);
        if (SkillIntoLabel) SkillIntoLabel.text = DataTableManager.GetString(skateboard.Skill.SkillInfo);
        // Exactly one marker ends up active, and only that marker's child label gets its text
        // refreshed.
        var isSelected = UnitySingleton<GameManager>.Instance.CurrentSkateboard.ID == skateboard.ID;
        this.SelectedGameObject.SetActive(isSelected);
        this.NotSelectGameObject.SetActive(!isSelected);
        if (isSelected)
        {
            UILabel label = SelectedGameObject.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = DataTableManager.GetString(SelectedStringId);
            }
        }
        else
        {
            UILabel label = NotSelectGameObject.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = DataTableManager.GetString(NotSelectStringId);
            }
        }
        // The order red, green, blue fixes which slot each skill uses (0, 1, 2). The "as" cast
        // yields null when the row is missing or is not SkillData, and the loops below treat that
        // as an empty slot.
        SkillData[] skillDatas =
        {
            DataTableManager.GetData(EnumDataTables.Skill, Skateboard.SkillID_Red) as SkillData,
            DataTableManager.GetData(EnumDataTables.Skill, Skateboard.SkillID_Green) as SkillData,
            DataTableManager.GetData(EnumDataTables.Skill, Skateboard.SkillID_Blue) as SkillData,
        };
        // For example, with four name labels, label 3 and any slot whose skill is null get empty
        // text.
        for (int i = 0; i < SkillNames.Length; i++)
        {
            if (i < skillDatas.Length && skillDatas[i] != null)
            {
                SkillNames[i].text = DataTableManager.GetString(skillDatas[i].SkillName);
            }
            else
            {
                SkillNames[i].text = string.Empty;
            }
        }
        for (int i = 0; i < SkillIcons.Length; i++)
        {
            if (i < skillDatas.Length && skillDatas[i] != null)
            {
                SkillIcons[i].spriteName = skillDatas[i].SkillIcon;
            }
            else
            {
                SkillIcons[i].spriteName = string.Empty;
            }
        }
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    #endregion
}
