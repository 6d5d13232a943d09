/*
 * Fills one character card's NGUI widgets from a Character object. SetCharacterData stores the
 * character first, then derives the name, rarity badge, portrait, energy, level, optional
 * attack/defence labels and the skill name from it. CreateDynamicModel relies on that stored
 * Character to load a prefab under the card and give its SpriteRenderer the material of the
 * CustomClipView found under the character UI.
 */
using System.Text;
using UnityEngine;
using Cynelor;

/// <summary>
/// 角色边框，用于字符、人形、魔宠
/// </summary>
public class CharacterBorder : MonoBehaviour
{
    public UILabel NameLabel;
    public UISprite RareSprite;
    public UI2DSprite Character2DSprite;
    public UILabel ApLabel;
    public UILabel SkillLabel;
    public UILabel LeveLabel;
    public UILabel AtkLabel;
    public UILabel DefLabel;

    protected CustomClipView _clipview;

    public Character Character { get; protected set; }

    /// <summary>
    /// A null argument returns at once, so the previous character and every label stay as they
    /// were. Character must be assigned before CreateCharacter2DSprite runs, because that helper
    /// reads the property rather than the argument. AtkLabel and DefLabel are optional through
    /// Unity's object-to-bool check; the other widgets must be assigned. When Skill is null,
    /// SkillLabel keeps its old text.
    /// </summary>
    public virtual void SetCharacterData(Character character)
    {
        if (character == null) return;
        this.Character = character;
        this.NameLabel.text = character.HumanNAME;
        this.RareSprite.spriteName = this.GetRareIconSprite(character.HumanRare);
        this.Character2DSprite.sprite2D = this.CreateCharacter2DSprite();
        this.ApLabel.text = character.Energy.ToString();
        this.LeveLabel.text = character.Level.ToString();
        if (AtkLabel) AtkLabel.text = character.Atk.ToString();
        if (DefLabel) DefLabel.text = character.Def.ToString();
        var skill = character.Skill;
        if (skill != null)
        {
            this.SkillLabel.text = DataTableManager.GetString(skill.SkillName);
        }
    }

    /// <summary>
    /// Only drops the reference and disables this component; labels and sprites keep showing the
    /// last character.
    /// </summary>
    public void Clear()
    {
        this.Character = null;
        this.enabled = false;
    }

    /// <summary>
    /// 1 gives "rank_c", 2 "rank_b" and 3 "rank_a"; any other value, including 0 or 4, falls
    /// through to "rank_s".
    /// </summary>
    protected string GetRareIconSprite(byte rare)
    {
        switch (rare)
        {
            case 1:
                return "rank_c";
            case 2:
                return "rank_b";
            case 3:
                return "rank_a";
            default:
                return "rank_s";
        }
    }
    protected Sprite CreateCharacter2DSprite()
    {
        return SpriteResourceLoader.CreateCharacter2DSprite(this.Character);
    }

    /// <summary>
    /// Requires Character to be set, because the prefab path is "Prefabs/" plus its
    /// HumanTextureName. Returns null when the load finds nothing. The instance is parented to this
    /// card, raised 100 units and scaled by 100. The prefab needs a SpriteRenderer child, since the
    /// renderer is used without a null check.
    /// </summary>
    protected GameObject CreateDynamicModel()
    {
        _clipview = UnitySingleton<UIManager>.Instance.CharacterUI.GetComponentInChildren<CustomClipView>();

        GameObject model = null;
        var prefab = ResourceCenter.Load("Prefabs/" + Character.HumanTextureName);
        if (prefab != null)
        {
            model = (Instantiate(prefab) as GameObject);
            model.name = Character.HumanTextureName;
            model.transform.parent = this.transform;
            model.transform.localPosition = new Vector3(0, 100, 0);
            model.transform.localScale = 100 * Vector3.one;
            model.layer = LayerMask.NameToLayer("UI");
            var renderer_ = model.GetComponentInChildren<SpriteRenderer>();
            renderer_.sortingLayerName = "Default";
            renderer_.sharedMaterial = _clipview.GetMaterial();
            
        }
        
        return model;
    }
}
