using UnityEngine;

/// <summary>
/// One Mob row. MobProperty uses 1 for normal, 2 for fire, 3 for water and 4 for wind.
/// </summary>
public class MobData {

	public ushort MobID; //Mob ID
	public ushort MobName; //Mob 名稱
	public byte MobProperty; //戶1.一般2.火屬3.水屬4.風屬
	public ushort MobLV; //Mob等級
	public string MobModel; //Mob模型/貼圖名
	public ushort MobAtk; //Mob攻擊力
	public uint MobDef; //Mob防禦力
	public uint MobHp; //Mob生命
	public string Mobeffect; //Mob特效
	/// <summary>
	/// There are four AI slots, each a key, switch type, trigger value and action. NPC skips any
	/// slot whose action is 0.
	/// </summary>
	public byte MobAI_1; //Mob_AI行為Key值1
	public byte MobAItype_1; //Mob_AI切換方式
	public float MobAITrigger_1; //Mob_AI觸發值
	public byte MobAction_1; //Mob_AI改變行為1
	public byte MobAI_2; //Mob_AI行為Key值2
	public byte MobAItype_2; //Mob_AI切換方式
	public float MobAITrigger_2; //Mob_AI觸發值
	public byte MobAction_2; //Mob_AI改變行為2
	public byte MobAI_3; //Mob_AI行為Key值3
	public byte MobAItype_3; //Mob_AI切換方式
	public float MobAITrigger_3; //Mob_AI觸發值
	public byte MobAction_3; //Mob_AI改變行為3
	public byte MobAI_4; //Mob_AI行為Key值4
	public byte MobAItype_4; //Mob_AI切換方式
	public float MobAITrigger_4; //Mob_AI觸發值
	public byte MobAction_4; //Mob_AI改變行為4

}
