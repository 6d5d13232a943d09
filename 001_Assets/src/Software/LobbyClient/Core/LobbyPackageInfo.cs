/*
 * Pairs a decoded MessageHeader key with its Message body as the single package that
 * LobbyReceiveFilter returns.
 */
using Cynelor.LorviRex.Proto;
using SuperSocket.ProtoBase;

namespace Cynelor.LorviRex.Client.Core
{
    public class LobbyPackageInfo : PackageInfo<MessageHeader, Message>
    {
        public LobbyPackageInfo(MessageHeader key, Message body)
            : base(key, body)
        {
        }
    }
}
