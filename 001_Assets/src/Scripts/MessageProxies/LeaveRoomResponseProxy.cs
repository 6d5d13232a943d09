/*
 * Converts the result of a leave-room request to and from a FlatBuffers table holding only that
 * result code, built with Start/Add/End and read back through the root offset.
 */
using System;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
  public sealed class LeaveRoomResponseProxy : IBinarySerializable, IProtoSerializable
  {
    public LeaveRoomResponseProxy()
    {
    }

    /// <summary>
    /// This id is shared with LeaveRoomRequestProxy; it names the operation, not the direction.
    /// </summary>
    public MessageId MessageId
    {
      get { return MessageId.LeaveRoom; }
    }

    public ResultCode ResultCode { get; set; }

    public ArraySegment<byte> Serialize()
    {
      var buff = new global::FlatBuffers.FlatBufferBuilder(512);

      LeaveRoomResponse.StartLeaveRoomResponse(buff);
      LeaveRoomResponse.AddResult(buff, ResultCode);
      var responseOffset = LeaveRoomResponse.EndLeaveRoomResponse(buff);
      buff.Finish(responseOffset.Value);

      return buff.ToArraySegment();
    }

    public void Deserialize(ArraySegment<byte> buffer)
    {
      var byteBuffer = buffer.ToByteBuffer();
      var responseContainer = LeaveRoomResponse.GetRootAsLeaveRoomResponse(byteBuffer);

      // ResultCode is overwritten on every call with the value the buffer holds.
      ResultCode = responseContainer.Result;
    }
  }
}
