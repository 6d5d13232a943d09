/*
 * Popup announcing an upgrade for either a character or a skateboard. Each overload shows the
 * popup, sets the matching title and clears the icons of the other kind, so no image from a
 * previous upgrade stays visible. A click hides it again.
 */
using System.Text;
using UnityEngine;

public class UpgradeUI : MonoBehaviour
{
    private const ushort CharacterTopic = 5245;
    private const ushort SkateBoardTopic = 5246;
    [SerializeField]
    private UILabel TopicLabel;
    [SerializeField]
    private UI2DSprite CharacterIcon;
    [SerializeField]
    private UI2DSprite PetIcon;
    [SerializeField]
    private UI2DSprite SkateBoardIcon;

    /// <summary>
    /// The character overload sets only CharacterIcon and nulls the pet and skateboard icons.
    /// </summary>
    public void ShowData(Character chara)
    {
        gameObject.SetActive(true);

        if (TopicLabel)
        {
            TopicLabel.text = DataTableManager.GetString(CharacterTopic);
        }

        if (CharacterIcon)
        {
            CharacterIcon.sprite2D = SpriteResourceLoader.CreateCharacter2DSprite(chara);
        }

        if (PetIcon)
        {
            PetIcon.sprite2D = null;
        }

        if (SkateBoardIcon)
        {
            SkateBoardIcon.sprite2D = null;
        }
    }

    /// <summary>
    /// The skateboard overload sets the pet and board icons and nulls CharacterIcon.
    /// </summary>
    public void ShowData(Skateboard skateboard)
    {
        gameObject.SetActive(true);

        if (TopicLabel)
        {
            TopicLabel.text = DataTableManager.GetString(SkateBoardTopic);
        }

        if (CharacterIcon)
        {
            CharacterIcon.sprite2D = null;
        }

        if (PetIcon)
        {
            PetIcon.sprite2D = SpriteResourceLoader.GetPetIcon2DSprite(skateboard);
        }

        if (SkateBoardIcon)
        {
            SkateBoardIcon.sprite2D = SpriteResourceLoader.GetSkateboardIcon2DSprite(skateboard);
        }
    }

    public void OnUIClick()
    {
        gameObject.SetActive(false);
    }
}
