namespace Cynelor.LorviRex.Client.Models {
	public interface IPlayer {
		/// <summary>
		/// IRoom.CreatorPlayerId and FindMemberByPlayerId match against this ID.
		/// </summary>
		int PlayerId { get; }

		string Username { get; }

		string DisplayName { get; }

		/// <summary>
		/// When the player operated as TCP, return null; <br/>
		/// This value affects that method 'In()' can be called or not.
		/// </summary>
		string PlayerAccessToken { get; }

		int CurrentRoomId { get; }

		IRoom CurrentRoom { get; }
	}
}
