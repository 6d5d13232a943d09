/*
 * Row of reward data: an ID, name, type and parameter, followed by five fixed slots numbered 1 to
 * 5, each with a reward value, serial number and quantity.
 */
using UnityEngine;
using System;

public class RewardData
{
	public UInt16 ID;
	public UInt16 reward_NAME;
	public UInt16 reward_type;
	public UInt32 reward_parameter;
	public UInt16 reward1;
	public UInt16 serial_number1;
	public UInt32 Quantity1;
	public UInt16 reward2;
	public UInt16 serial_number2;
	public UInt32 Quantity2;
	public UInt16 reward3;
	public UInt16 serial_number3;
	public UInt32 Quantity3;
	public UInt16 reward4;
	public UInt16 serial_number4;
	public UInt32 Quantity4;
	public UInt16 reward5;
	public UInt16 serial_number5;
	public UInt32 Quantity5;

}
