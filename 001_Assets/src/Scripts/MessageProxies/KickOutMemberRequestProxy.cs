/*
 * Wraps the id of the player to remove from a room and converts it to and from a FlatBuffers table
 * holding one int field. No strings are involved, so the table is built in a single Start/Add/End
 * sequence.
 */
using System;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
  public sealed class KickOutMemberRequestProxy : IBinarySerializable, IProtoSerializable
  {
    public KickOutMemberRequestProxy()
    {
    }

    public MessageId MessageId
    {
      get { return MessageId.KickOutMember; }
    }

    public int PlayerId { get; set; }

    public ArraySegment<byte> Serialize()
    {
      var buff = new global::FlatBuffers.FlatBufferBuilder(512);
      KickOutMemberRequest.StartKickOutMemberRequest(buff);
      // A PlayerId of 0 equals the field default, so it is not written, and the reader returns 0
      // for the missing field.
      KickOutMemberRequest.AddPlayerId(buff, PlayerId);
      var requestOffset = KickOutMemberRequest.EndKickOutMemberRequest(buff);
      buff.Finish(requestOffset.Value);

      return buff.ToArraySegment();
    }

    public void Deserialize(ArraySegment<byte> buffer)
    {
      var byteBuffer = buffer.ToByteBuffer();
      var requestContainer = KickOutMemberRequest.GetRootAsKickOutMemberRequest(byteBuffer);

      PlayerId = requestContainer.PlayerId;
    }
  }
}
