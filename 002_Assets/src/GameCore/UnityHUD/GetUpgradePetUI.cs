/*
 * Shows a skateboard's level-up result beside the level below it. SetSkateboard ignores null and
 * builds a second Skateboard one level lower. It fills the Old labels from that copy and the New
 * labels from the given skateboard.
 */
using UnityEngine;
using SpeedRunning.Config;
public class GetUpgradePetUI : MonoBehaviour 
{
	const ushort LevelUpStringId = 5087;
	const ushort MaxLevelStringId = 5088;
	public UI2DSprite Pet2DSprite;
	public UI2DSprite Skateboard2DSprite;
	public UISprite RareSprite;
	public UILabel LeveLabel;
	public UILabel DescLabel;
	public UILabel OldSkillNameLabel;
	public UILabel OldSkillInfoLabel;
	public UILabel OldAtkLabel;
	public UILabel NewSkillNameLabel;
	public UILabel NewSkillInfoLabel;
	public UILabel NewAtkLabel;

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
		// For a level-3 skateboard this is the same ID at level 2, whose Skill and Atk supply the
		// Old labels.
		Skateboard oldSB = new Skateboard(skateboard.ID, skateboard.Level - 1);
		// Only an exact match with GameConfig.MaxSkateBoardLevel selects the max-level text; any
		// other level uses the level-up text.
		bool isMaxLevel = (skateboard.Level == GameConfig.MaxSkateBoardLevel);
		Pet2DSprite.sprite2D = SpriteResourceLoader.GetPetIcon2DSprite(skateboard);
		Skateboard2DSprite.sprite2D = SpriteResourceLoader.GetSkateboardIcon2DSprite(skateboard);
		RareSprite.spriteName = skateboard.RareSprite;
		LeveLabel.text = skateboard.Level.ToString();

		// Unlike the new-pet panel, here the localized text comes after the skateboard name.
		DescLabel.text = string.Format("{0}{1}",
		                                skateboard.SkateboardNAME,
		                                DataTableManager.GetString(isMaxLevel ? MaxLevelStringId : LevelUpStringId));
		OldSkillNameLabel.text = DataTableManager.GetString(oldSB.Skill.SkillName);
		OldSkillInfoLabel.text = DataTableManager.GetString(oldSB.Skill.SkillInfo);
		OldAtkLabel.text = oldSB.Atk.ToString();
		NewSkillNameLabel.text = DataTableManager.GetString(skateboard.Skill.SkillName);
		NewSkillInfoLabel.text = DataTableManager.GetString(skateboard.Skill.SkillInfo);
		NewAtkLabel.text = skateboard.Atk.ToString();
	}
}
