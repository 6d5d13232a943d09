/*
 * Row describing one store entry: name and type keys, goods and gift values, a diamond price, a
 * float USD price and whole-number prices in six other currencies, plus skill, random-skill, egg,
 * money-type and unlock fields.
 */
using UnityEngine;
using System;

public class StoreData
{
	public UInt16 ID;
	public UInt16 StoreNAME;
	public byte StoreType;
	public UInt32 Goods;
	public UInt32 GoodsSlogan;
	public UInt32 GiftPoints;
	public UInt16 GiftitemID;
	public UInt16 GiftitemNumber;
	public UInt32 DiamondPrice;
	public float USDPrice;
	public UInt32 TWDPrice;
	public UInt32 HKDPrice;
	public UInt32 CNYPrice;
	public UInt32 JPYPrice;
	public UInt32 KRWPrice;
	public UInt32 THBPrice;
	public UInt16 StoreSkill;
	public string StoreSkillIcon;
	public UInt16 SkillCategory;
	public UInt16 RandomSkill_ID;
	public UInt16 StoreEggs;
	public UInt16 GiftPoints01;
	public byte moneyType;
	public UInt32 DiamondPrice01;
	public UInt16 Unlockitem;
	public UInt16 Unlockitemvalue;
}
