using UnityEngine;

using SpeedRunning.Config;

public static class GameFormula
{
	/// <summary>
	/// The row is the attacker and the column is the defender. 0 beats 1, 1 beats 2 and 2 beats 0
	/// for +0.5, the reverse gives -0.5, and the same element gives 0.
	/// </summary>
	static float[,] atkBonus ={
	   { 0, 0.5f, -0.5f },
	   { -0.5f, 0, 0.5f },
	   { 0.5f, -0.5f, 0 }
   };

	/// <summary>
	/// 取得屬性加成.
	/// </summary>
	/// <returns>The element attack bonus.</returns>
	/// <param name="atkEle">Atk ele.</param>
	/// <param name="defEle">Def ele.</param>
	public static float GetElementAttackBonus(int atkEle, int defEle)
	{
		if (atkEle < 0 || atkEle >= 3 ||
			defEle < 0 || defEle >= 3)
		{
			return 0;
		}

		return atkBonus[atkEle, defEle];
    }

	/// <summary>
	/// 取得傷到多少.
	/// </summary>
	/// <returns>The valu.</returns>
	public static int DamagValue(int attackerLV, int Atk, int defenderLV, uint Def)
	{
		// Atk 100 and Def 40 at equal levels give 60. An attacker 5 levels lower gets ceil(97) -
		// 40 = 57. An attacker 5 levels higher gets 100 - ceil(38.8) = 61. The result is never
		// below 1.
		return Mathf.Max(1, Mathf.CeilToInt(Atk * (1 + Mathf.Min(attackerLV - defenderLV + 2, 0) * 0.01f)) - Mathf.CeilToInt(Def * (1 - Mathf.Max(attackerLV - defenderLV - 2, 0) * 0.01f)));
	}
}
