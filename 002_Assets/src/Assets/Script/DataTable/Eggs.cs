using UnityEngine;

/// <summary>
/// One egg row. EggName is a uint, so it holds a number.
/// </summary>
public class Eggs {

	public ushort ID; //ID
	public byte EggType; //寵物蛋類型
	public uint EggName; //蛋名稱
	public float EggProbability; //機率
}
