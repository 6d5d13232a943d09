/*
 * Fills a detail panel for one skateboard: name, rarity, pet and board art, the next-level reward
 * with an owned marker, and three skill texts and icons. It also builds an ability line followed
 * by a best-partner character. A null skateboard only hides the panel. Strings, skills and
 * character rows all come from DataTableManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;

public class PetInfoFromWikiUI : MonoBehaviour
{
    const ushort MaxLvInfoStringId = 5241;
    const ushort AbilityTitleStringId = 5058;
    const ushort BestPartnerStringId = 5059;

    public UILabel PetNameLabel;
    public UISprite RareSprite;
    public UI2DSprite Pet2DSprite;
    public UI2DSprite Skateboard2DSprite;

    public UILabel MaxLvItemInfoLabel;
    public UILabel MaxLvItemNameLabel;
    public UISprite MaxLvItemSprite;
    public GameObject GotMaxLvItemGameObject;

    public UILabel InfoLabel;
    public UILabel[] SkillInfoLabels;
    public UISprite[] SkillIcons = new UISprite[0];

    public MultiStateSprite ToggleIcon;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public Skateboard Skateboard { get; private set; }

    public void SetSkateBoardData(Skateboard skateboard)
    {
        base.gameObject.SetActive(skateboard != null);

        if (skateboard == null)
        { return; }

        this.PetNameLabel.text = skateboard.SkateboardNAME;
        this.RareSprite.spriteName = skateboard.RareSprite;
        this.Pet2DSprite.sprite2D = SpriteResourceLoader.GetPetIcon2DSprite(skateboard);
        this.Skateboard2DSprite.sprite2D = SpriteResourceLoader.GetSkateboardIcon2DSprite(skateboard);

        // NextRewardLevel is the argument for the table format string.
        this.MaxLvItemInfoLabel.text = string.Format(DataTableManager.GetString(MaxLvInfoStringId), skateboard.NextRewardLevel);

        TreasureData rewardTreasureData = skateboard.NextLevelReward;
        if (rewardTreasureData != null)
        {
            this.MaxLvItemNameLabel.text = DataTableManager.GetString(rewardTreasureData.TreasureNAME);
            this.MaxLvItemSprite.spriteName = rewardTreasureData.Icon;
            // Deactivating and then reactivating fires OnDisable and OnEnable on the object's
            // components, so any that refresh on enable pick up the new sprite.
            this.MaxLvItemSprite.gameObject.SetActive(false);
            this.MaxLvItemSprite.gameObject.SetActive(true);

            this.ToggleIcon.SetState(rewardTreasureData.TreasureRare);
            this.ToggleIcon.gameObject.SetActive(false);
            this.ToggleIcon.gameObject.SetActive(true);

            // The owned marker shows only when GameManager reports that the player has this reward
            // treasure.
            this.GotMaxLvItemGameObject.SetActive(UnitySingleton<GameManager>.Instance.HasTreasure(rewardTreasureData.ID));
        }
        else
        {
            // With no reward, the item widgets are blanked and rarity state 0 is selected.
            this.MaxLvItemNameLabel.text = string.Empty;
            this.MaxLvItemSprite.spriteName = string.Empty;

            this.ToggleIcon.SetState(0);
            this.GotMaxLvItemGameObject.SetActive(false);
        }

        if (this.InfoLabel)
        {
            // First part of the info text: ability title, skill info, then a newline; the partner
            // line is appended at the end.
            this.InfoLabel.text = string.Format("{0}{1}\n",
                                                DataTableManager.GetString(AbilityTitleStringId),
                                                DataTableManager.GetString(skateboard.Skill.SkillInfo));
        }

        // Order is red, green, blue; a row that is not SkillData becomes null through the as cast.
        SkillData[] skills = new SkillData[]
        {
            DataTableManager.GetData(EnumDataTables.Skill, skateboard.SkillID_Red) as SkillData,
            DataTableManager.GetData(EnumDataTables.Skill, skateboard.SkillID_Green) as SkillData,
            DataTableManager.GetData(EnumDataTables.Skill, skateboard.SkillID_Blue) as SkillData
        };

        // Labels past the third, or whose skill is null, are cleared; for example, 4 labels with a
        // null green skill leave labels 1 and 3 empty.
        for (int i = 0; i < SkillInfoLabels.Length; i++)
        {
            if (i < skills.Length && skills[i] != null)
            {
                this.SkillInfoLabels[i].text = DataTableManager.GetString(skills[i].SkillInfo);
            }
            else
            {
                this.SkillInfoLabels[i].text = string.Empty;
            }
        }
        for (int i = 0; i < SkillIcons.Length; i++)
        {
            if (i < skills.Length && skills[i] != null)
            {
                this.SkillIcons[i].spriteName = skills[i].SkillIcon;
            }
            else
            {
                this.SkillIcons[i].spriteName = string.Empty;
            }
        }

        if (this.InfoLabel)
        {
            // Looks for the character whose HumanSkateboard equals this skateboard's ID. Cast
            // throws InvalidCastException on a row that is not CharacterData, and a null result
            // adds no partner line.
            IList<object> allDatasOfCharacter = DataTableManager.GetAllDataOfOneType(EnumDataTables.Character);
            if (allDatasOfCharacter.Count > 0)
            {
                CharacterData data = allDatasOfCharacter.Cast<CharacterData>()
                                                        .LinqFirstOrDefault(character => character.HumanSkateboard == skateboard.ID);
                if (data != null)
                {
                    // The final text reads ability title, skill info, newline, partner title,
                    // character name.
                    this.InfoLabel.text += string.Format("{0}{1}",
                                                         DataTableManager.GetString(BestPartnerStringId),
                                                         DataTableManager.GetString(data.HumanNAME));
                }
            }
        }
    }
}
