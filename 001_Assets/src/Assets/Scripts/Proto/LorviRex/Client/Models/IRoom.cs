using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Cynelor.LorviRex.Client.Models {
	/// <summary>
	/// In this file, Func means the Models delegate, not System.Func, because names in the
	/// enclosing namespace are found before using directives.
	/// </summary>
	public interface IRoom { 
		int RoomId { get; }
		string RoomName { get; }
		int CurrentMemberCount { get; }
		/// <summary>
		/// It is equals to <see href="GameDatabaseDefine.MaxConcurrencyPerRoom">database column 'maxp'</see>
		/// </summary>
		int MaxPlayerNumber { get; }
		/// <summary>
		/// If <see cref="CurrentMemberCount"/> equals to <see cref="MaxPlayerNumber"/>, value is true.
		/// </summary>
		bool IsMemberFull { get; }
		/// <summary>
		/// It is corresponding to <see cref="GameDatabaseDefine.GameNameAs"/> at database.
		/// </summary>
		string GameName { get; }
		/// <summary>
		/// It is corresponding to <see cref="GameDatabaseDefine.GameVersion"/> at database.
		/// </summary>
		string GameVersion { get; }
		/// <summary>
		/// It is equal to <see cref="IPlayer.PlayerId"/> of <see cref="IPlayer"/>
		/// that is the creator of the current room.
		/// </summary>
		int CreatorPlayerId { get; }
		/// <summary>
		/// If the value of the current room, only if 'CreatorPlayerId' equals to 
		/// '<see cref="IPlayer.PlayerId"/>', value is not null.
		/// </summary>
		IPlayer CreatorPlayer { get; }

		/// <summary>
		/// Find a player by a player ID in the current room.
		/// </summary>
		/// <returns>If no members can match the predicate, <value>null</value> is returned.
		/// </returns>
		IPlayer FindMemberByPlayerId(int playerId);
		/// <summary>
		/// Find a player by username in the current room.
		/// </summary>
		/// <returns>If no members can match the predicate, <value>null</value> is returned.
		/// </returns>
		IPlayer FindMemberByUsername(string username);

		/// <summary>
		/// Find a player by a predicate in the current room.
		/// </summary>
		/// <returns>If no members can match the predicate, <value>null</value> is returned.
		/// </returns>
		IPlayer FindFirstMember(Func<IPlayer, bool> predicate);

		/// <summary>
		/// Find all players by a predicate in the current room.
		/// </summary>
		IEnumerable<IPlayer> FindMembers(Func<IPlayer, bool> predicate = null);
	}
}
