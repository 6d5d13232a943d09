/*
 * Shows one catalogue entry built from a SkateboardData row. It wraps the row in a level-1
 * Skateboard to get the rarity, pet and board icons, name and skill. It reveals an info note when
 * the skateboard's EventType is nonzero.
 */
using UnityEngine;

public class PetWikiModel : MonoBehaviour
{
    #region Shared：用于所有UI界面的数据

    private const ushort InviteOnlyStringId = 5073;
    private const ushort CompensateOnlyStringId = 5074;

    public UISprite RareSprite;
    public UI2DSprite PetSprite;
    public UI2DSprite SkateboardSprite;
    public UILabel PetNameLabel;
    public UILabel PetSkillLabel;
    public GameObject InfoGameObject;
    public UILabel InfoLabel;

    public Skateboard Skateboard { get; private set; }

    /// <summary>
    /// EventType 1 maps to the invite-only string and 2 to the compensation-only string; anything
    /// else gives 0.
    /// </summary>
    private ushort InfoStringId
    {
        get
        {
            switch (Skateboard.EventType)
            {
                case 1:
                    return InviteOnlyStringId;
                case 2:
                    return CompensateOnlyStringId;
                default:
                    return 0;
            }
        }
    }

    public void SetSkateBoardData(SkateboardData data)
    {
        // A null row hides the whole entry and returns, so the fields below are only set when
        // there is data.
        this.gameObject.SetActive(data != null);
        if (data == null) return;
        this.Skateboard = new Skateboard(data.ID, 1);
        this.RareSprite.spriteName = this.Skateboard.RareSprite;
        this.PetSprite.sprite2D = SpriteResourceLoader.GetPetIcon2DSprite(this.Skateboard);
        this.SkateboardSprite.sprite2D = SpriteResourceLoader.GetSkateboardIcon2DSprite(this.Skateboard);
        this.PetNameLabel.text = this.Skateboard.SkateboardNAME;
        this.PetSkillLabel.text = DataTableManager.GetString(this.Skateboard.Skill.SkillName);
        // The note is shown for any nonzero EventType. For values other than 1 and 2, the label
        // text is looked up with string id 0.
        InfoGameObject.SetActive(Skateboard.EventType != 0);
        InfoLabel.text = DataTableManager.GetString(InfoStringId);
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    #endregion
}
