using System;

namespace Cynelor.LorviRex.Messages {
	/// <summary>
	/// Members without a number count up from the last explicit value, so BroadcastRoom is 103 and
	/// OnBroadcastRoom is 123.
	/// </summary>
	public enum MessageId : int {
		DoNothing = 0,
		RegisterTempPlayer = 1,

		ForwardMessage = 100,
		BroadcastServer,
		BroadcastGame,
		BroadcastRoom,

		OnForwardMessage = 120,
		OnBroadcastServer,
		OnBroadcastGame,
		OnBroadcastRoom,

		PassToPlayer = 130,
		PassToServerPlayers,
		PassToGamePlayers,
		PassToRoomMembers,

		Echo = 200,

		CreateRoom = 256,
		ChangeRoomSettings,
		RoomSettingsChanged,
		RoomMemberInfoChanged,
		MasterClientSwitched,

		RequestToJoinRoom = 512,
		RespondJoinRoomRequest,
		InviteJoinRoom,
		ReplyJoinRoomInvitation,
		LeaveRoom,
		KickOutMember,
		/// <summary>
		/// FetchRoomList is fixed at 520 and KickOutMember is 517, so 518 and 519 are still free.
		/// </summary>
		FetchRoomList = 520,
	}

	/// <summary>
	/// Codes without a number count up by one from the last explicit value: InvalidParameters is 4,
	/// AlreadyExists 258, PlayerNotCreator 519.
	/// </summary>
	public enum ResultCode : UInt16 {
		Success,
		Failure,

		/// <summary>
		/// Sent to the player who have no permission to access certain API or resource.
		/// </summary>
		PermissionDenied,

		/// <summary>
		/// Username or password is wrong.
		/// </summary>
		UserPasswordIncorrect,

		/// <summary>
		/// API parameter errors.
		/// </summary>
		InvalidParameters,

		PlayerNotExists = 10,

		#region Login Errors
		GameNameNotMatch = 100,
		GameVersionNotMatch,
		#endregion

		UnknownError = 255,

		#region Register failed reasons
		InvalidUsername = 256,
		InvalidPassword,
		AlreadyExists,
		#endregion

		#region Creational failed reasons
		InvalidMaxPlayerNumber = 512,

		/// <summary>
		/// The game has reached the server's maximum concurrency of rooms.
		/// </summary>
		RoomNumberIsReached,

		/// <summary>
		/// The player repeatly sent request to join a room that the player
		/// has already confirmed join.
		/// </summary>
		AlreadyJoined,
		/// <summary>
		/// Inserting a member above this line shifts every later code in this block.
		/// </summary>
		BadRoomPasswordFormat,
		BadGameNameFormat,
		RoomPasswordIncorrect,
		PlayerNotInRoom,
		PlayerNotCreator,
		#endregion

		#region Join/Leave room failed reasons
		/// <summary>
		/// Send by enter game room failed reason.
		/// </summary>
		RoomIsFull = 768,
		RoomNotExists = 769,
		#endregion
	}
}
