/*
 * Room member change kinds stored in one byte: Joined is 0, Left is 1 and Update is 2.
 */
using Cynelor.LorviRex.Messages;

namespace Cynelor.LorviRex.Messages{
	public enum RoomMemberEventType : byte {
		Joined,
		Left,
		Update,	
	}
}
