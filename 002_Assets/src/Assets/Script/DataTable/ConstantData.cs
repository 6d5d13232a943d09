/*
 * Holds one table row: a ushort key and its integer value.
 */
using UnityEngine;

public class ConstantData {

	public ushort ConstantNumber; //計算式代號
	public int Numerical; //數值
}
