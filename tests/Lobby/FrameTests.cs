using System;
using Cynelor.LorviRex.Client.Core;
using Cynelor.LorviRex.MessageProxies;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Proto;
using Xunit;

namespace Tests.Lobby
{
    public class FrameTests
    {
        [Fact]
        public void RequestSurvivesProxyFrameFilterAndProxy()
        {
            var sent = new FetchRoomListRequestProxy {
                GameName = "SpeedRunning2", GameVersion = "1.0", RoomName = "race",
                RoomNameMatchType = StringMatchType.Exact, CurrentPlayerNumber = 3,
                CurrentPlayerNumberOperator = RelationalOperator.LT, MaxPlayerNumber = 4,
                MaxPlayerNumberOperator = RelationalOperator.GE, QuerySize = 5,
            };
            var frame = Message.Create((int)sent.MessageId, sent.Serialize()).Pack();

            int consumed;
            var package = new LobbyReceiveFilter().Filter(frame, out consumed);

            Assert.Equal(frame.Count, consumed);
            Assert.Equal((int)MessageId.FetchRoomList, package.Key.MessageId);
            Assert.Equal(frame.Count - 8, package.Key.BodyLength);
            var got = new FetchRoomListRequestProxy();
            got.Deserialize(package.Body.Body);
            Assert.Equal("SpeedRunning2", got.GameName);
            Assert.Equal("1.0", got.GameVersion);
            Assert.Equal("race", got.RoomName);
            Assert.Null(got.RoomNameRegex);
            Assert.Equal(StringMatchType.Exact, got.RoomNameMatchType);
            Assert.Equal(3, got.CurrentPlayerNumber);
            Assert.Equal(RelationalOperator.LT, got.CurrentPlayerNumberOperator);
            Assert.Equal(4, got.MaxPlayerNumber);
            Assert.Equal(RelationalOperator.GE, got.MaxPlayerNumberOperator);
            Assert.Equal(5, got.QuerySize);
        }
    }
}
