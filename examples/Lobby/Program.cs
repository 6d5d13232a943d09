// The lobby library's calls that the game does not make, once each: two LobbySystem clients meet in a room, broadcast to
// the game and the server and pass messages on; a raw Connection registers; the MiracleSDK facade answers (stubs/MiracleSDK
// plays its native side). Run it while the lobby server stand-in listens: dotnet run --project examples/Lobby -- [port]
using System;
using System.Net;
using System.Text;
using System.Threading;
using Cynelor.LorviRex.Client;
using Cynelor.LorviRex.Client.Core;
using Cynelor.LorviRex.Client.Networking;
using Cynelor.LorviRex.MessageProxies;
using Cynelor.LorviRex.Messages;

namespace LobbyExample
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The default port 3343 matches the player's default lobby port.
            int port = args.Length > 0 ? int.Parse(args[0]) : 3343;

            var ann = new LobbySystem();
            var bob = new LobbySystem();
            // Each client in turn gets its handlers, connects, waits up to 5 seconds, and
            // registers a temporary player using its name for all three fields.
            foreach (var lobby in new[] { ann, bob })
            {
                string name = lobby == ann ? "ann" : "bob";
                // Each handler captures its own client's name, so the printed line shows which
                // client received it.
                lobby.BroadcastGameReceived += (s, e) => Console.WriteLine(name + " got a game broadcast: " + Encoding.UTF8.GetString(e.Data.ToArray()));
                lobby.BroadcastServerReceived += (s, e) => Console.WriteLine(name + " got a server broadcast: " + Encoding.UTF8.GetString(e.Data.ToArray()));
                lobby.ForwardMessageReceived += (s, e) => Console.WriteLine(name + " got a forward message: " + Encoding.UTF8.GetString(e.Data.ToArray()));
                lobby.BeginConnect("127.0.0.1", port);
                // SpinUntil gives up after 5000 ms without throwing. If registration never
                // answers, reading LocalPlayer.PlayerId below throws.
                SpinWait.SpinUntil(() => lobby.IsConnected, 5000);
                lobby.Request(new RegisterTempPlayerRequestProxy { Username = name, Password = name, DisplayName = name });
                SpinWait.SpinUntil(() => lobby.LocalPlayer != null, 5000);
                Console.WriteLine(name + " registered as player " + lobby.LocalPlayer.PlayerId);
            }

            // ann opens a room; bob looks it up and joins it.
            ann.Request(new CreateRoomRequestProxy { RoomName = "demo", RoomPassword = "pw", MaxPlayerNumber = 4, GameName = "SpeedRunning2", GameVersion = "1.0" });
            // Waits until ann is in the room before bob queries the list, so the exact-name search
            // can find it.
            SpinWait.SpinUntil(() => ann.LocalPlayer.CurrentRoom != null, 5000);
            bob.Request(new FetchRoomListRequestProxy { GameName = "SpeedRunning2", GameVersion = "1.0", QuerySize = 10, RoomName = "demo", RoomNameMatchType = StringMatchType.Exact });
            // FindRoom is polled until it gives a value, and that value is the room ID bob joins
            // with.
            SpinWait.SpinUntil(() => bob.FindRoom() != null, 5000);
            bob.Request(new RequestToJoinRoomRequestProxy { RoomId = bob.FindRoom().Value, RoomPassword = "pw", GameName = "SpeedRunning2", GameVersion = "1.0" });
            SpinWait.SpinUntil(() => bob.LocalPlayer.CurrentRoom != null, 5000);
            Console.WriteLine("bob joined room " + bob.LocalPlayer.CurrentRoom.RoomName);

            // Broadcasts reach every player of the game, and of the server.
            ann.Request(new BroadcastGameRequestProxy { GameName = "SpeedRunning2", Data = Encoding.UTF8.GetBytes("hello, SpeedRunning2 players") });
            // Each 300 ms pause lets the message arrive and print before the next request, which
            // keeps the output in order.
            Thread.Sleep(300);
            bob.Request(new BroadcastServerRequestProxy { Data = Encoding.UTF8.GetBytes("hello, everyone on the server") });
            Thread.Sleep(300);

            // A passed message arrives as the message it carries: here a forward message.
            ann.Request(new PassToPlayerRequestProxy { TargetPlayerId = bob.LocalPlayer.PlayerId, PassingMessageId = MessageId.OnForwardMessage,
                MessageBody = new OnForwardMessageResponseProxy { Data = Encoding.UTF8.GetBytes("passed to bob") }.Serialize() });
            Thread.Sleep(300);
            // The same kind of body goes to each wider audience in turn: the room, then the game's
            // players, then the server's players.
            ann.Request(new PassToRoomMembersRequestProxy { PassingMessageId = MessageId.OnForwardMessage,
                MessageBody = new OnForwardMessageResponseProxy { Data = Encoding.UTF8.GetBytes("passed to the room") }.Serialize() });
            Thread.Sleep(300);
            ann.Request(new PassToGamePlayersRequestProxy { GameName = "SpeedRunning2", PassingMessageId = MessageId.OnForwardMessage,
                MessageBody = new OnForwardMessageResponseProxy { Data = Encoding.UTF8.GetBytes("passed to the game's players") }.Serialize() });
            Thread.Sleep(300);
            ann.Request(new PassToServerPlayersRequestProxy { PassingMessageId = MessageId.OnForwardMessage,
                MessageBody = new OnForwardMessageResponseProxy { Data = Encoding.UTF8.GetBytes("passed to the server's players") }.Serialize() });
            Thread.Sleep(300);

            // The raw connection: frames in and out, no LobbySystem.
            using (var connection = new Connection())
            {
                // Handlers are attached before Connect so no event is missed.
                connection.Connected += (s, e) => Console.WriteLine("raw connection: connected");
                connection.Disconnected += (s, e) => Console.WriteLine("raw connection: disconnected");
                connection.ErrorOccurred += (s, e) => Console.WriteLine("raw connection: error " + e.Exception.Message);
                connection.DataReceived += (s, e) =>
                {
                    int consumed;
                    // Decodes one lobby frame from the received bytes. It then reads the body as a
                    // registration reply, whatever message ID the frame carries.
                    var package = new LobbyReceiveFilter().Filter(new ArraySegment<byte>(e.Data, e.Offset, e.Length), out consumed);
                    var reply = new RegisterTempPlayerResponseProxy();
                    reply.Deserialize(package.Body.Body);
                    Console.WriteLine("raw connection received " + (MessageId)package.Key.MessageId + ": player " + reply.PlayerId);
                };
                connection.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));
                // Sent straight after Connect; the reply comes to the DataReceived handler above.
                connection.Send(new RegisterTempPlayerRequestProxy { Username = "raw", Password = "raw", DisplayName = "raw" });
                Thread.Sleep(300);
            }
            // Gives the disposed connection's last events time to print before the SDK section.
            Thread.Sleep(300);

            // The MiracleSDK facade: each call is answered by its events.
            MiracleSDKNative.Attach();
            MiracleSDK.OnInitialized += ok => Console.WriteLine("MiracleSDK initialized: " + ok);
            MiracleSDK.OnLoggedin += ok => Console.WriteLine("MiracleSDK logged in: " + ok);
            MiracleSDK.Purchased += () => Console.WriteLine("MiracleSDK purchased");
            MiracleSDK.StoreClosed += () => Console.WriteLine("MiracleSDK store closed");
            MiracleSDK.Init("appkey");
            MiracleSDK.Login();
            MiracleSDK.OpenStore();
            MiracleSDK.PurchaseGoods("coin100");

            // Only the two lobby clients remain open; the using block already closed the raw
            // connection.
            ann.Close();
            bob.Close();
        }
    }
}
