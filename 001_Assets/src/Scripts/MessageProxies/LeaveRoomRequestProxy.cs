/*
 * Represents a leave-room request, which carries no data: Serialize writes an empty table and
 * Deserialize only reads the root table without copying anything.
 */
using System;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
  public sealed class LeaveRoomRequestProxy : IBinarySerializable, IProtoSerializable
  {
    public LeaveRoomRequestProxy()
    {
    }

    public MessageId MessageId
    {
      get { return MessageId.LeaveRoom; }
    }

    public ArraySegment<byte> Serialize()
    {
      var buff = new global::FlatBuffers.FlatBufferBuilder(512);
      // Even with no fields, the table is started, ended and finished, so the message still has a
      // valid root for the receiver to parse.
      LeaveRoomRequest.StartLeaveRoomRequest(buff);
      var requestOffset = LeaveRoomRequest.EndLeaveRoomRequest(buff);
      buff.Finish(requestOffset.Value);
      return buff.ToArraySegment();
    }

    public void Deserialize(ArraySegment<byte> buffer)
    {
      var byteBuffer = buffer.ToByteBuffer();
      var requestContainer = LeaveRoomRequest.GetRootAsLeaveRoomRequest(byteBuffer);
    }
  }
}
