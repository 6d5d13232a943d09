using UnityEngine;

/// <summary>
/// One formula row. Formula picks the formula, and A to D are its parameters.
/// </summary>
public class FormulaData {

	public ushort ID; //ID
	public ushort Formula; //公式編號
	public float A; //A參數
	public float B; //B參數
	public float C; //C參數
	public float D; //D參數
}
