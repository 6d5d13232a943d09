/*
 * Encodes and decodes the notice sent when room membership changes. It carries a result code, a
 * list of member events (each an event type and a member player id) and the current member list.
 * Serialize builds bottom-up: the display name strings, then the member tables and their vector,
 * then the event tables and their vector, and last the response table that holds both vector
 * offsets. Deserialize rebuilds both arrays from the vectors, index by index.
 */
using System;
using FlatBuffers;

using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
	// Response to RoomMemberInfoChanged event.
	public sealed class RoomMemberInfoChangedResponseProxy : IBinarySerializable, IProtoSerializable
	{
		public RoomMemberInfoChangedResponseProxy()
		{
		}

		public MessageId MessageId { get { return MessageId.RoomMemberInfoChanged; } }
		public ResultCode ResultCode { get; set; }
		public RoomMemberInfoEventProxy[] Events { get; set; }
		public RoomMemberInfoProxy[] MemberInfos { get; set; }

		public ArraySegment<byte> Serialize()
		{
			FlatBufferBuilder builder = new FlatBufferBuilder(2048);

			// MemberInfos and Events must both be non-null, and empty arrays give empty vectors.
			var memberArray = new StringOffset[this.MemberInfos.Length];
			// Names are built in a separate pass because a string cannot be created while a member
			// table is open.
			for (int i = this.MemberInfos.Length - 1; i >= 0; i--)
			{
				var dn = this.MemberInfos[i].DisplayName;
				var displayNameOffset = builder.CreateString(dn);
				memberArray[i] = displayNameOffset;
			}

			Offset<RoomMemberInfo>[] rmio = new Offset<RoomMemberInfo>[this.MemberInfos.Length];
			// Each member table uses the name offset at the same index, so table i carries the
			// name of MemberInfos[i].
			for (int i = this.MemberInfos.Length - 1; i >= 0; i--)
			{
				RoomMemberInfoProxy member = this.MemberInfos[i];
				RoomMemberInfo.StartRoomMemberInfo(builder);
				RoomMemberInfo.AddDisplayName(builder, memberArray[i]);
				RoomMemberInfo.AddPlayerId(builder, member.PlayerId);
				var rmi = RoomMemberInfo.EndRoomMemberInfo(builder);
				rmio[i] = rmi;
			}
			var memberInfosOffset = RoomMemberInfoChangedResponse.CreateMemberInfosVector(
				builder, rmio);

			// Event tables hold only scalar fields, so no strings need to be built before them.
			var eventArray = new Offset<RoomMemberInfoEvent>[this.Events.Length];
			for (int i = this.Events.Length - 1; i >= 0; i--)
			{
				var e = this.Events[i];
				RoomMemberInfoEvent.StartRoomMemberInfoEvent(builder);
				RoomMemberInfoEvent.AddMemberPlayerId(builder, e.MemberPlayerId);
				RoomMemberInfoEvent.AddEventType(builder, e.EventType);
				var evnt = RoomMemberInfoEvent.EndRoomMemberInfoEvent(builder);
				eventArray[i] = evnt;
			}
			var eventsOffset = RoomMemberInfoChangedResponse.CreateEventsVector(
				builder, eventArray);
			// Both vectors are finished above, so the response table can open and refer to them by
			// offset.
			RoomMemberInfoChangedResponse.StartRoomMemberInfoChangedResponse(builder);
			RoomMemberInfoChangedResponse.AddMemberInfos(builder, memberInfosOffset);
			RoomMemberInfoChangedResponse.AddEvents(builder, eventsOffset);
			RoomMemberInfoChangedResponse.AddResult(builder, ResultCode);
			var response = RoomMemberInfoChangedResponse.EndRoomMemberInfoChangedResponse(builder);
			builder.Finish(response.Value);

			return builder.ToArraySegment();
		}

		public void Deserialize(ArraySegment<byte> buffer)
		{
			var bb = buffer.ToByteBuffer();

			var response = RoomMemberInfoChangedResponse.GetRootAsRoomMemberInfoChangedResponse(bb);
			this.ResultCode = response.Result;
			// Events and MemberInfos are read independently, and their lengths need not match.
			this.Events = new RoomMemberInfoEventProxy[response.EventsLength];
			for (int i = 0; i < this.Events.Length; i++)
			{
				var @event = response.GetEvents(i);
				this.Events[i] = new RoomMemberInfoEventProxy
				{
					EventType = @event.EventType,
					MemberPlayerId = @event.MemberPlayerId
				};
			}

			this.MemberInfos = new RoomMemberInfoProxy[response.MemberInfosLength];
			for (int i = 0; i < this.MemberInfos.Length; i++)
			{
				var memberInfo = response.GetMemberInfos(i);
				this.MemberInfos[i] = new RoomMemberInfoProxy
				{
					PlayerId = memberInfo.PlayerId,
					DisplayName = memberInfo.DisplayName
				};
			}
		}
	}
}
