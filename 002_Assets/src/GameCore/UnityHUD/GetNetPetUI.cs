/*
 * Fills a result panel for an obtained skateboard and its pet. SetSkateboard ignores null, stores
 * the skateboard and writes its icons, rarity sprite, title-prefixed name, skill texts and attack.
 */
using UnityEngine;
using SpeedRunning.Config;
public class GetNetPetUI : MonoBehaviour 
{
	const ushort PetNameTitleStringId = 5086;
	public UI2DSprite Pet2DSprite;
	public UI2DSprite Skateboard2DSprite;
	public UISprite RareSprite;
	public UILabel DescLabel;
	public UILabel SkillNameLabel;
	public UILabel SkillInfoLabel;
	public UILabel AtkLabel;

	public Skateboard Skateboard { get; private set;}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetSkateboard(Skateboard skateboard)
	{
		if(skateboard == null)
			return;
		
		Skateboard = skateboard;
		Pet2DSprite.sprite2D = SpriteResourceLoader.GetPetIcon2DSprite(skateboard);
		Skateboard2DSprite.sprite2D = SpriteResourceLoader.GetSkateboardIcon2DSprite(skateboard);
		RareSprite.spriteName = skateboard.RareSprite;
		// The localized title string is placed directly before the skateboard name with no
		// separator.
		DescLabel.text = string.Format("{0}{1}",
		                               DataTableManager.GetString(PetNameTitleStringId),
		                               skateboard.SkateboardNAME);
		SkillNameLabel.text = DataTableManager.GetString(skateboard.Skill.SkillName);
		SkillInfoLabel.text = DataTableManager.GetString(skateboard.Skill.SkillInfo);
		AtkLabel.text = skateboard.Atk.ToString();
	}
}
