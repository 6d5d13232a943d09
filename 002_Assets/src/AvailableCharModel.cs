/*
 * Fills one character selection card on top of CharacterBorder. A null character hides the card.
 * Otherwise the base data is set, GameManager is asked whether the character is owned and whether
 * it is locked, and the card is updated to match: lock visuals, level, button state and purpose,
 * selection icon, price icon and cost text. An owned card offers select or shows it as selected.
 * An unowned card offers purchase, priced in diamonds when locked and in coins when not.
 */
using UnityEngine;

/// <summary>
/// 可選取角色所使用的模型
/// </summary>
public class AvailableCharModel : CharacterBorder
{
    public UISprite LockSprite; // 鎖圖片
    public UILabel ConditionLabel; // 解鎖條件說明文字
    public UISprite PayMethodSprite;    // 指出購買角色需要的貨幣類型
    public UILabel CostLabel;   // 花費
    public UISprite SelectedIcon;   // 當前角色標示圖示
    public UIButton BuyButton;

    // 角色等級物件
    public GameObject LevelGameObject;

    /// <summary>
    /// Set on every SetCharacterData call and read only within that call.
    /// </summary>
    private bool _hasCharacter;

    // 特定字串
    private const int SelectedStringId = 5053;
    private const int TrySelectStringId = 5052;

    void Start()
    {

    }

    void Update()
    {

    }

    public override void SetCharacterData(Character character)
    {
        // Deactivates before returning, so an empty slot is hidden and the base class is never
        // given null.
        gameObject.SetActive(character != null);

        if (character == null) return;

        base.SetCharacterData(character);

        // 是否已持有角色
        _hasCharacter = UnitySingleton<GameManager>.Instance.HasCharacter(character.ID);

        // 如果角色已解鎖則不顯示鎖定樣式
        var lockVal = UnitySingleton<GameManager>.Instance.IsLockedCharacter(character);
        // Lock state and ownership are checked separately. An owned character that is still locked
        // takes the owned branch but keeps the lock sprite, the condition text and a hidden level.
        LockSprite.enabled = lockVal;
        ConditionLabel.gameObject.SetActive(lockVal);
        ConditionLabel.text = lockVal ? character.HumanConditionsWord : string.Empty;

        // 如果角色已解鎖則顯示等級
        LevelGameObject.SetActive(!lockVal);

        // set UI based data
        if (_hasCharacter)
        {
            // Only the currently used character gets a disabled button with purpose Empty; other
            // owned characters get SelectCharacter.
            bool isCurrentCharacter = UnitySingleton<GameManager>.Instance.CurrentCharacter.ID == character.ID;

            BuyButton.isEnabled = !isCurrentCharacter;

            // 如果當前擁有角色就使用此角色
            if (isCurrentCharacter)
            {
                // Expects a BtnPurposeDataHolder on the BuyButton object. The button's action is
                // set through it rather than on the button.
                BtnPurposeDataHolder purposeHolder = BuyButton.GetComponent<BtnPurposeDataHolder>();
                purposeHolder.Purpose = BtnPurposeType.Empty;
            }
            else
            {
                // 按鈕功能為使用或購買角色
                BtnPurposeDataHolder purposeHolder = BuyButton.GetComponent<BtnPurposeDataHolder>();
                purposeHolder.Purpose = BtnPurposeType.SelectCharacter;
            }

            // 如果當前擁有角色即將此角色顯示為選中（SelectedIcon文字MESSAGE_SELECTED(5053)）
            if (SelectedIcon)
            {
                SelectedIcon.gameObject.SetActive(isCurrentCharacter);
            }

            // Owned characters show no currency icon; the cost label carries the selected or
            // try-select string instead.
            PayMethodSprite.enabled = false;
            CostLabel.text = isCurrentCharacter ? DataTableManager.GetString(SelectedStringId) : DataTableManager.GetString(TrySelectStringId);
        }
        else
        {
            BuyButton.isEnabled = true;

            // 為可購買的角色圖示
            PayMethodSprite.enabled = true;
            // Locked means a jewel icon with HumanDiamond as the price. An unlocked but unowned
            // character shows a coin icon with HumanGold.
            PayMethodSprite.spriteName = lockVal ? "icon_jewel" : "icon_coin";

            if (SelectedIcon)
            {
                SelectedIcon.gameObject.SetActive(false);
            }

            // 設置購買角色所需的花費
            CostLabel.text = lockVal ? character.HumanDiamond.ToString() : character.HumanGold.ToString();

            // 按鈕功能為購買角色
            BtnPurposeDataHolder purposeHolder = BuyButton.GetComponent<BtnPurposeDataHolder>();
            purposeHolder.Purpose = BtnPurposeType.BuyCharacter;
        }
    }
}
