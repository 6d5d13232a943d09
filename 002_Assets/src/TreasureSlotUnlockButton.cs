/*
 * Holds one treasure slot's unlock price. SetButtonUnlockType stores a cost and a currency type,
 * shows the cost as a number and sets the matching currency icon. Both values are exposed
 * read-only for the code that handles the click.
 */
using UnityEngine;

public class TreasureSlotUnlockButton : MonoBehaviour
{
    public enum ButtonUnlockType
    {
        DiamondType,
        CoinType
    }

    [SerializeField]
    UILabel ButtonLabel;

    [SerializeField]
    UISprite ButtonIconSprite;

    [SerializeField]
    GameObject DiamondButtonHint;

    /// <summary>
    /// Read through CurrentUnlockType and UnlockCost; changed only by SetButtonUnlockType.
    /// </summary>
    ButtonUnlockType m_currentUnlockType;
    ushort m_unlockCost;

    public ButtonUnlockType CurrentUnlockType
    {
        get
        {
            return m_currentUnlockType;
        }
    }

    public ushort UnlockCost
    {
        get
        {
            return m_unlockCost;
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// The coin type hides DiamondButtonHint, and the diamond type never re-activates it. A button
    /// once set to coin keeps the hint hidden if it is later set to diamond.
    /// </summary>
    public void SetButtonUnlockType(ushort cost, ButtonUnlockType type)
    {
        m_currentUnlockType = type;
        m_unlockCost = cost;
        ButtonLabel.text = cost.ToString();

        switch(m_currentUnlockType)
        {
            case ButtonUnlockType.DiamondType:
                ButtonIconSprite.spriteName = "icon_jewel";
                break;
            case ButtonUnlockType.CoinType:
                DiamondButtonHint.SetActive(false);
                ButtonIconSprite.spriteName = "icon_coin";
                break;
        }
    }
}
