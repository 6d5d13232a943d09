/*
 * Row keyed by StrongLv. For each of the four letter-prefixed groups C, B, A and S it gives a
 * probability, a gold cost, a diamond cost and gift points.
 */
using UnityEngine;
using System;

public class StrengthenData
{
	public UInt16 StrongLv;
	public UInt16 CStrongProbability;
	public UInt32 CGoldCost;
	public UInt16 CDiamondCost;
	public UInt16 CGiftPoints;
	public UInt16 BStrongProbability;
	public UInt32 BGoldCost;
	public UInt16 BDiamondCost;
	public UInt16 BGiftPoints;
	public UInt16 AStrongProbability;
	public UInt32 AGoldCost;
	public UInt16 ADiamondCost;
	public UInt16 AGiftPoints;
	public UInt16 SStrongProbability;
	public UInt32 SGoldCost;
	public UInt16 SDiamondCost;
	public UInt16 SGiftPoints;
}
