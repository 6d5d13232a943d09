/*
 * Fills a pet detail panel from one Skateboard object: portrait and board sprites, rarity, name,
 * level, attack, skill texts, the next level's stats and cost, the next reward treasure, and three
 * colored skills. SetSkateboard stores the board in the Skateboard property and redraws
 * everything. While the panel is enabled it also subscribes to "SkateBoards" changes and redraws
 * by looking the shown board up again by ID. ShowSkillInfo opens a popup for the three skills and
 * keeps a weak reference to the board it last filled, so reopening it for the same instance skips
 * the refill. Every SetSkateboard call with a non-null board ends by closing that popup.
 */
using System;
using UnityEngine;

public class PetInfoUI : MonoBehaviour
{
    public UISprite[] SkillIcons = new UISprite[0];
    private const ushort AbilityTitleStringId = 5058;
    private const ushort LevelUpStringId = 5252;
    private const ushort MaxLevelStringId = 0x13c9;
    public UILabel AtkLabel;
    public UI2DSprite Skateboard2DSprite;
    public UI2DSprite Pet2DSprite;
    public UILabel CostLabel;
    public UILabel GiftTipLabel;
    public UILabel InfoLabel;
    /// <summary>
    /// Remembers which Skateboard instance the popup's labels were last filled for; being weak, it
    /// does not keep that board alive, and a collected target simply forces a refill.
    /// </summary>
    public System.WeakReference lastSkillInfo;
    public UIButton LevelUpButton;
    public UILabel LevelUpLabel;
    public UILabel LevelLabel;
    public UILabel NameLabel;
    public UILabel NextAtkLabel;
    public UILabel NextSkillInfoLabel;
    public UILabel NextSkillNameLabel;
    public GameObject NextStateGameObject;
    public UISprite FullTreasureSprite;
    public UILabel FullTreasureInfoLabel;
    public UISprite FullCheckSprite;
    public UISprite RareSprite;
    public UILabel SkillInfoLabel;
    public UILabel[] SkillInfos = new UILabel[0];
    public UISprite[] SkillInfoIcons = new UISprite[0];
    public GameObject SkillInfoObject;
    public UILabel SkillNameLabel;
    public UILabel[] SkillNames = new UILabel[0];
    public MultiStateSprite ToggleIcon;

    /// <summary>
    /// Ignores the broadcast value and fetches the shown board again by its ID, so the panel
    /// redraws from the game manager's current copy; a null lookup leaves the panel as it was.
    /// </summary>
    private void UpdateSkateboard(object skateboardObject)
    {
        Skateboard skateboard = GameManager.Instance.GetSkateboard(Skateboard.ID);
        if (skateboard != null)
        {
            SetSkateboard(skateboard);
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Registers for "SkateBoards" changes each time the panel is enabled; OnDisable passes the
    /// same key and method to StopWatchingValue.
    /// </summary>
    private void OnEnable()
    {
        GameManager.Instance.WatchingValue("SkateBoards", new Action<object>(UpdateSkateboard));
    }

    private void OnDisable()
    {
        GameManager.Instance.StopWatchingValue("SkateBoards", new Action<object>(UpdateSkateboard));
    }

    public void SetSkateboard(Skateboard skateboard)
    {
        // A null board returns before anything is touched, so the panel keeps whatever it showed
        // before.
        if (skateboard == null)
        {
            return;
        }

        this.Skateboard = skateboard;
        // Full means exactly the configured maximum level, and it drives the button, label, cost,
        // next-state block, check color and button purpose below; with a maximum of 10, level 10
        // disables the button and blanks the cost, while level 9 shows the next cost.
        bool isFull = skateboard.Level == SpeedRunning.Config.GameConfig.MaxSkateBoardLevel;

        RareSprite.spriteName = skateboard.RareSprite;
        this.Pet2DSprite.sprite2D = SpriteResourceLoader.GetPetIcon2DSprite(skateboard);
        this.Skateboard2DSprite.sprite2D = SpriteResourceLoader.GetSkateboardIcon2DSprite(skateboard);

        // Optional labels are tested with Unity's implicit bool, which is false when unassigned;
        // the tip fills the {0} of string 5241 with the next reward level.
        if (GiftTipLabel)
            GiftTipLabel.text = string.Format(DataTableManager.GetString(5241), skateboard.NextRewardLevel);

        TreasureData nextLevelReward = skateboard.NextLevelReward;
        if (nextLevelReward != null)
        {
            FullTreasureSprite.spriteName = nextLevelReward.Icon;
            FullTreasureInfoLabel.text = DataTableManager.GetString(nextLevelReward.TreasureNAME);
            ToggleIcon.SetState(nextLevelReward.TreasureRare);
        }
        else
        {
            // Without a next reward the treasure icon and text are blanked and the rarity frame
            // goes to state 0, so a previous board's reward does not linger.
            FullTreasureSprite.spriteName = string.Empty;
            FullTreasureInfoLabel.text = string.Empty;
            ToggleIcon.SetState(0);
        }

        FullCheckSprite.color = (isFull ? Color.green : Color.white);

        // NGUI color markup: the ability title is tinted, [-] ends the tint, then the skill
        // description, a blank line, and the board's own description in a second tint.
        InfoLabel.text = string.Format("[fff799]{0}[-]{1}\n\n[b4ffef]{2}", DataTableManager.GetString(5058),
            DataTableManager.GetString(skateboard.Skill.SkillInfo), skateboard.SkateboardInfo);
        NameLabel.text = skateboard.SkateboardNAME;
        LevelLabel.text = skateboard.Level.ToString();
        if (AtkLabel)
            AtkLabel.text = skateboard.Atk.ToString();

        if (SkillNameLabel)
            SkillNameLabel.text = DataTableManager.GetString(skateboard.Skill.SkillName);
        if (SkillInfoLabel)
            SkillInfoLabel.text = DataTableManager.GetString(skateboard.Skill.SkillInfo);

        // The level-up text switches between two string table entries, the max-level one when
        // full.
        LevelUpButton.isEnabled = !isFull;
        LevelUpLabel.text = DataTableManager.GetString(isFull ? (ushort) 0x13c9 : (ushort) 5252);

        if (NextAtkLabel)
            NextAtkLabel.text = skateboard.NextAtk.ToString();
        if (NextStateGameObject)
            NextStateGameObject.SetActive(!isFull);
        NextSkillNameLabel.text = DataTableManager.GetString(skateboard.NextSkill.SkillName);
        NextSkillInfoLabel.text = DataTableManager.GetString(skateboard.NextSkill.SkillInfo);
        CostLabel.text = isFull ? string.Empty : skateboard.NextCost.ToString();

        // If the button carries a BtnPurposeDataHolder, its purpose becomes Empty at max level and
        // LevelUpPet otherwise.
        BtnPurposeDataHolder component = LevelUpButton.GetComponent<BtnPurposeDataHolder>();
        if (component != null)
        {
            component.Purpose = isFull ? BtnPurposeType.Empty : BtnPurposeType.LevelUpPet;
        }

        // Indexes 0, 1 and 2 hold the red, green and blue skills; a missing table entry becomes
        // null through the as cast.
        SkillData[] skillDataArray = new SkillData[]
        {
            DataTableManager.GetData(EnumDataTables.Skill, Skateboard.SkillID_Red) as SkillData,
            DataTableManager.GetData(EnumDataTables.Skill, Skateboard.SkillID_Green) as SkillData,
            DataTableManager.GetData(EnumDataTables.Skill, Skateboard.SkillID_Blue) as SkillData
        };

        // Each slot past index 2, or whose skill is null, is blanked; with four name labels and a
        // missing green skill, slots 1 and 3 end empty.
        for (int i = 0; i < SkillNames.Length; i++)
        {
            if (i < skillDataArray.Length && skillDataArray[i] != null)
            {
                SkillNames[i].text = DataTableManager.GetString(skillDataArray[i].SkillName);
            }
            else
            {
                SkillNames[i].text = string.Empty;
            }
        }

        for (int i = 0; i < SkillIcons.Length; i++)
        {
            if (i < skillDataArray.Length && skillDataArray[i] != null)
            {
                SkillIcons[i].spriteName = skillDataArray[i].SkillIcon;
            }
            else
            {
                SkillIcons[i].spriteName = string.Empty;
            }
        }

        // Closes the skill popup so it does not keep showing the previous board; ShowSkillInfo
        // refills it unless the instance is unchanged.
        HideSkillInfo();
    }

    public Skateboard Skateboard { get; private set; }

    public void ShowSkillInfo()
    {
        if (SkillInfoObject)
        {
            SkillInfoObject.SetActive(true);

            // Same instance as last time and still alive: the labels already hold its skills, so
            // only the activation above is needed. A different object for the same board fails
            // ReferenceEquals and is refilled.
            if (lastSkillInfo != null && lastSkillInfo.IsAlive && ReferenceEquals(lastSkillInfo.Target, this.Skateboard))
                return;
            lastSkillInfo = new WeakReference(this.Skateboard);

            SkillData[] skillDataArray = new SkillData[]
            {
                DataTableManager.GetData(EnumDataTables.Skill, Skateboard.SkillID_Red) as SkillData,
                DataTableManager.GetData(EnumDataTables.Skill, Skateboard.SkillID_Green) as SkillData,
                DataTableManager.GetData(EnumDataTables.Skill, Skateboard.SkillID_Blue) as SkillData
            };

            // Same rule as in SetSkateboard: slots beyond the three skills, or with a null skill,
            // are blanked.
            for (int i = 0; i < SkillInfos.Length; i++)
            {
                if (i < skillDataArray.Length && skillDataArray[i] != null)
                {
                    SkillInfos[i].text = DataTableManager.GetString(skillDataArray[i].SkillInfo);
                }
                else
                {
                    SkillInfos[i].text = string.Empty;
                }
            }

            for (int i = 0; i < SkillInfoIcons.Length; i++)
            {
                if (i < skillDataArray.Length && skillDataArray[i] != null)
                {
                    SkillInfoIcons[i].spriteName = skillDataArray[i].SkillIcon;
                }
                else
                {
                    SkillInfoIcons[i].spriteName = string.Empty;
                }
            }
        }
    }

    public void HideSkillInfo()
    {
        if (SkillInfoObject)
        {
            SkillInfoObject.SetActive(false);
        }
    }
}
