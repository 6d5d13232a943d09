/*
 * Fills a character detail panel from a Character and GameManager queries. The panel shows rarity,
 * lock state, portrait, unlock condition, next completion reward, skill and skateboard text, and
 * stats, plus either level-up or purchase controls. While enabled it watches several GameManager
 * values, and any change re-fetches the shown character by ID and renders it again. SetCharacter
 * must therefore have run before a watched value changes, since UpdateCharacter reads
 * Character.ID.
 */
using UnityEngine;
using SpeedRunning.Config;

public class CharacterInfoUI : MonoBehaviour
{
    /// <summary>
    /// This holds the character rendered last, and UpdateCharacter uses its ID to fetch a fresh
    /// copy.
    /// </summary>
    public Character Character { get; private set; }

    /// <summary>
    /// These are string table IDs, passed to DataTableManager.GetString.
    /// </summary>
    private const int FullHintStringId = 5241;

    private const int SkillInfoStringId = 5058;
    private const int BestSkateboardStringId = 5059;

    private const int MaxLevelStringId = 5065;
    private const int LevelUpStringId = 5252;

    private const int BuyStringId = 5282;

    public UISprite RareSprite;

    public UISprite LockedSprite;

    public UI2DSprite Character2DSprite;

    public GameObject ConditionGameObject;
    public UILabel ConditionLabel;

    public UILabel FullHintLabel;
    public GameObject FullTreasureBorder;
    public UISprite FullTreasureIconSprite;
    public UILabel FullTreasureNameLabel;
    public UISprite GetTreasureSprite;

    public UILabel AbilityLabel;

    public UILabel CharacterNameLabel;
    public UILabel LeveLabel;
    public UILabel ApLabel;
    public UILabel SkillLabel;
    public UILabel AtkLabel;
    public UILabel DefLabel;

    public UIButton LevelUpButton;
    public UILabel LevelUpLabel;
    public UISprite LevelUpCoinSprite;
    public UILabel LevelUpCostLabel;

    public GameObject NextLevelInfoGameObject;
    public UILabel NextApLabel;
    public UILabel NextSkillLabel;
    public UILabel NextAtkLabel;
    public UILabel NextDefLabel;

    public UILabel DiamondBuyLabel;
    public UIButton BuyCharacterButton;
    public UILabel BuyCostLabel;
    public UISprite BuyMethodSprite;

    /// <summary>
    /// The watched value passed in is ignored. The character is looked up again by ID, and nothing
    /// is redrawn if GameManager returns null.
    /// </summary>
    private void UpdateCharacter(object characterObject)
    {
        Character character = GameManager.Instance.GetCharacter(this.Character.ID);
        if (character != null)
            SetCharacter(character);
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        // The keys here must stay identical to those in OnDisable, so every subscription made on
        // enable is removed on disable.
        GameManager.Instance.WatchingValue("Score", UpdateCharacter);
        GameManager.Instance.WatchingValue("Level", UpdateCharacter);
        GameManager.Instance.WatchingValue("HpBonusLevel", UpdateCharacter);
        GameManager.Instance.WatchingValue("BallonBonusLevel", UpdateCharacter);
        GameManager.Instance.WatchingValue("CoinBonusLevel", UpdateCharacter);
        GameManager.Instance.WatchingValue("Characters", UpdateCharacter);
        GameManager.Instance.WatchingValue("SkateBoards", UpdateCharacter);
        GameManager.Instance.WatchingValue("Treasures", UpdateCharacter);
    }

    void OnDisable()
    {
        GameManager.Instance.StopWatchingValue("Score", UpdateCharacter);
        GameManager.Instance.StopWatchingValue("Level", UpdateCharacter);
        GameManager.Instance.StopWatchingValue("HpBonusLevel", UpdateCharacter);
        GameManager.Instance.StopWatchingValue("BallonBonusLevel", UpdateCharacter);
        GameManager.Instance.StopWatchingValue("CoinBonusLevel", UpdateCharacter);
        GameManager.Instance.StopWatchingValue("Characters", UpdateCharacter);
        GameManager.Instance.StopWatchingValue("SkateBoards", UpdateCharacter);
        GameManager.Instance.StopWatchingValue("Treasures", UpdateCharacter);
    }

    /// <summary>
    /// A null argument returns early and leaves the previous character on screen.
    /// </summary>
    public void SetCharacter(Character character)
    {
        if (character == null)
            return;

        Character = character;

        // 設定角色名稱框圖示
        bool isCharacterLocked = GameManager.Instance.IsLockedCharacter(character);

        // The lock state read above drives the lock icon, the condition block, and whether the buy
        // price is in jewels or coins.
        RareSprite.spriteName = Character.RareSpriteName;
        LockedSprite.enabled = isCharacterLocked;

        // 角色立繪
        Character2DSprite.sprite2D = SpriteResourceLoader.CreateCharacter2DSprite(character);

        ConditionGameObject.SetActive(isCharacterLocked);
        // The unlock condition text is cleared for unlocked characters, so no earlier condition is
        // left in the label.
        ConditionLabel.text = isCharacterLocked ? Character.HumanConditionsWord : string.Empty;
        
        // 完整度獎勵
        FullHintLabel.text = string.Format(DataTableManager.GetString(FullHintStringId), character.NextRewardLevel);

        TreasureData nextTreasureData = character.NextLevelReward;
        // A reward with ID 0 hides the reward border. Its icon, name and sprite colour are then
        // left as they were.
        if (nextTreasureData.ID != 0)
        {
            FullTreasureBorder.SetActive(true);
            FullTreasureIconSprite.spriteName = nextTreasureData.Icon;
            FullTreasureNameLabel.text = DataTableManager.GetString(nextTreasureData.TreasureNAME);

            // The "get" sprite turns green only when the character has reached
            // GameConfig.MaxCharacterLevel.
            GetTreasureSprite.color = (character.Level == GameConfig.MaxCharacterLevel) ? Color.green : Color.white;
        }
        else
        {
            FullTreasureBorder.SetActive(false);
        }

        // 角色能夠帶來的能力
        SkillData skillData = character.Skill;
        SkateboardData skateboardData = character.HumanSkateboard;

        // Both skill and skateboard data are needed. If either is null, the ability and skill
        // labels keep their previous text.
        if (skillData != null && skateboardData != null)
        {
            // The bracketed hex codes are NGUI colour tags, and [-] ends a colour. The text is a
            // skill heading and skill info, a skateboard heading and name, then HumanInfo in a
            // separate colour, with blank lines between them.
            AbilityLabel.text = string.Format("[fff799]{0}[-]{1}\n\n[fff799]{2}[-]{3}\n\n[b4ffce]{4}",
                                            DataTableManager.GetString(SkillInfoStringId), DataTableManager.GetString(skillData.SkillInfo),
                                            DataTableManager.GetString(BestSkateboardStringId), DataTableManager.GetString(skateboardData.SkateboardNAME), character.HumanInfo);

            SkillLabel.text = DataTableManager.GetString(skillData.SkillName);

        }

        // 角色資訊
        CharacterNameLabel.text = character.HumanNAME;
        LeveLabel.text = character.Level.ToString();
        ApLabel.text = character.Energy.ToString();
        // The Atk and Def labels are optional and are written only when assigned.
        if (AtkLabel)
            AtkLabel.text = character.Atk.ToString();
        if (DefLabel)
            DefLabel.text = character.Def.ToString();
        



        // 升級按鈕

        DiamondBuyLabel.text = DataTableManager.GetString(BuyStringId);

        // 是否取得
        bool hasCharacter = GameManager.Instance.HasCharacter(Character.ID);

        // 已經是最高等級
        bool isMaxLevel = character.Level == GameConfig.MaxCharacterLevel;
      
        // 升級訊息
        LevelUpButton.gameObject.SetActive(hasCharacter && !isMaxLevel);
        BuyCharacterButton.gameObject.SetActive(!hasCharacter);
        NextLevelInfoGameObject.SetActive(hasCharacter);

        if (hasCharacter)
        {
            LevelUpButton.isEnabled = !isMaxLevel;
            LevelUpCoinSprite.enabled = !isMaxLevel;
            LevelUpLabel.text = isMaxLevel ? string.Empty : DataTableManager.GetString(LevelUpStringId);
            // At max level the cost label shows the max-level string instead of a price.
            LevelUpCostLabel.text = isMaxLevel ? DataTableManager.GetString(MaxLevelStringId) : character.NextCost.ToString();

            NextLevelInfoGameObject.SetActive(!isMaxLevel);
            NextApLabel.text = isMaxLevel ? string.Empty : character.NextEnergy.ToString();
            if (NextAtkLabel)
                NextAtkLabel.text = isMaxLevel ? string.Empty : character.NextAtk.ToString();
            if (NextDefLabel)
                NextDefLabel.text = isMaxLevel ? string.Empty : character.NextDef.ToString();

            var skillTemp = character.NextSkill;
            // A null NextSkill leaves the next-skill label unchanged.
            if (skillTemp != null)
            {
                NextSkillLabel.text = isMaxLevel ? string.Empty : DataTableManager.GetString(skillTemp.SkillName);
            }

            var btnPurpose = LevelUpButton.GetComponent<BtnPurposeDataHolder>();
            // The purpose tag on the button's holder component changes to Empty at max level, and
            // to LevelUpCharacter otherwise.
            btnPurpose.Purpose = isMaxLevel ? BtnPurposeType.Empty : BtnPurposeType.LevelUpCharacter;
        }
        else
        {
            // A locked character is priced in jewels (HumanDiamond) with the jewel icon, and an
            // unlocked one in coins (HumanGold) with the coin icon.
            BuyMethodSprite.spriteName = isCharacterLocked ? "icon_jewel" : "icon_coin";
            BuyCostLabel.text = isCharacterLocked ? Character.HumanDiamond.ToString() : Character.HumanGold.ToString();
            var btnPurpose = BuyCharacterButton.GetComponent<BtnPurposeDataHolder>();
            btnPurpose.Purpose = BtnPurposeType.BuyCharacter;
        }
    }
}
