using UnityEngine;

/// <summary>
/// One character row. Name, info, skateboard and line fields are ushort, so they hold numeric IDs,
/// not display text. HumanSpecies is a property while the other columns are fields.
/// </summary>
public class CharacterData {

	public ushort ID; //ID,表格號碼
	public ushort HumanNAME; //角色名
	public string HumanTextureName; //貼圖名稱
	public byte HumanRare; //角色稀有程度
	public byte HumanSpecies { get ; set ; } //角色物種
	public ushort HumanSkill_money; //角色技能消耗金錢
	public string HumanSkillSound; //技能聲音ID
	public string HumanBigmove; //技能大動作
	/// <summary>
	/// Each of the three skills (wind, water, fire) has three effect names: screen, flight and hit
	/// on a Mob.
	/// </summary>
	public string HumanWindeffects; //技能1.風畫面
	public string HumanWindFlyeffects; //技能1.風飛行過程
	public string HumanWindHiteffects; //技能1.風碰撞Mob
	public string HumanWatereffects; //技能2.水畫面
	public string HumanWaterFlyeffects; //技能2.水飛行過程
	public string HumanWaterHiteffects; //技能2.水碰撞Mob
	public string Humanfireeffects; //技能3.火畫面
	public string HumanfireFlyeffects; //技能3.火飛行過程
	public string HumanfireHiteffects; //技能3.火碰撞Mob
	public ushort HumanConditions; //初始條件
	public ushort HumanConditionsWord; //初始條件描述
	public uint HumanConditionsValue; //初始條件數值
	public uint HumanDiamond; //購買所需鑽石
	public uint HumanGold; //購買所需金幣
	public float RunSpeed; //奔跑速度
	public byte JumpHeight; //跳躍高度
	public byte step_umpHeight; //踏階跳躍高度
	public ushort HumanSkateboard; //滑板描述
	public ushort HumanSkateboardSkillInfo; //滑板技能描述
	/// <summary>
	/// Upgrade stages 1 to 5 repeat the same six columns: cost, energy, Atk, Def, EXP and skill ID.
	/// </summary>
	public uint HumanLevel01Cost; //角色升級花費 階段1
	public int HumanLevel01Energy; //角色升級疲勞值 階段1
	public int HumanLevel01Atk; //角色升級Atk 階段1
	public int HumanLevel01Def; //角色升級Def 階段1
	public float HumanLevel01EXP; //角色升級EXP 階段1
	public ushort HumanLevel01Skill; //角色升級技能ID 階段1
	public uint HumanLevel02Cost; //角色升級花費 階段2
	public int HumanLevel02Energy; //角色升級疲勞值 階段2
	public int HumanLevel02Atk; //角色升級Atk 階段2
	public int HumanLevel02Def; //角色升級Def 階段2
	public float HumanLevel02EXP; //角色升級EXP 階段2
	public ushort HumanLevel02Skill; //角色升級技能ID 階段2
	public uint HumanLevel03Cost; //角色升級花費 階段3
	public int HumanLevel03Energy; //角色升級疲勞值 階段3
	public int HumanLevel03Atk; //角色升級Atk 階段3
	public int HumanLevel03Def; //角色升級Def 階段3
	public float HumanLevel03EXP; //角色升級EXP 階段3
	public ushort HumanLevel03Skill; //角色升級技能ID 階段3
	public uint HumanLevel04Cost; //角色升級花費 階段4
	public int HumanLevel04Energy; //角色升級疲勞值 階段4
	public int HumanLevel04Atk; //角色升級Atk 階段4
	public int HumanLevel04Def; //角色升級Def 階段4
	public float HumanLevel04EXP; //角色升級EXP 階段4
	public ushort HumanLevel04Skill; //角色升級技能ID 階段4
	public uint HumanLevel05Cost; //角色升級花費 階段5
	public int HumanLevel05Energy; //角色升級疲勞值 階段5
	public int HumanLevel05Atk; //角色升級Atk 階段5
	public int HumanLevel05Def; //角色升級Def 階段5
	public float HumanLevel05EXP; //角色升級EXP 階段5
	public ushort HumanLevel05Skill; //角色升級技能ID 階段5
	/// <summary>
	/// Rewards are keyed by level 10, 20 and 30, not by stage number.
	/// </summary>
	public ushort HumanLevel010Reward; //角色升級獎勵 lv10
	public ushort HumanLevel020Reward; //角色升級獎勵 lv20
	public ushort HumanLevel030Reward; //角色升級獎勵 lv30
	public ushort HumanInfo; //角色說明
	public ushort HumanLines01; //對話台詞01
	public ushort HumanLines02; //對話台詞02
	public ushort HumanLines03; //對話台詞03
	public ushort HumanLines04; //對話台詞04
	public ushort HumanLines05; //對話台詞05

}
