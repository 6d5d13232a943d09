/*
 * Carries the result code of a kick-out request as a one-field FlatBuffers table; Serialize writes
 * it and Deserialize reads it back from a finished buffer. It uses the same MessageId as
 * KickOutMemberRequestProxy, so only the concrete type tells request from reply.
 */
using System;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
  public sealed class KickOutMemberResponseProxy : IBinarySerializable, IProtoSerializable
  {
    public KickOutMemberResponseProxy()
    {
    }

    public MessageId MessageId
    {
      get { return MessageId.KickOutMember; }
    }

    public ResultCode ResultCode { get; set; }

    public ArraySegment<byte> Serialize()
    {
      var buff = new global::FlatBuffers.FlatBufferBuilder(512);

      KickOutMemberResponse.StartKickOutMemberResponse(buff);
      KickOutMemberResponse.AddResult(buff, ResultCode);
      var responseOffset = KickOutMemberResponse.EndKickOutMemberResponse(buff);
      buff.Finish(responseOffset.Value);

      return buff.ToArraySegment();
    }

    public void Deserialize(ArraySegment<byte> buffer)
    {
      var byteBuffer = buffer.ToByteBuffer();
      // The root offset written by Finish in Serialize is what locates this table.
      var responseContainer = KickOutMemberResponse.GetRootAsKickOutMemberResponse(byteBuffer);

      ResultCode = responseContainer.Result;
    }
  }
}
