using UnityEngine;

/// <summary>
/// One friend-gift row: which item, how many, and whether it is listed.
/// </summary>
public class FriendGiftData {
	
	public ushort ID; //資料ID
	public byte Flag; //是否上架
	public string IconID; //IconID
	public byte FriendGifttype; //禮物類別
	public ushort FriendGiftID; //物品ID
	public uint FriendGiftNumber; //物品量

}
