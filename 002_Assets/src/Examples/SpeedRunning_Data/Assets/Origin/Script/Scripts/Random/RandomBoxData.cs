/*
 * Plain record for one random-box row: an ID, a numeric skill-name field and a float probability.
 */
using UnityEngine;
using System;

public class RandomBoxData
{
	public UInt16 ID;
	public UInt16 RandomSkillName;
	public float SkillProbability;
}
