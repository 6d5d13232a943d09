/*
 * Maps each reply's function token to one handler; several tokens share the same player data or
 * purchase validation instance. Process decodes the UTF-8 body with MiniJSON and passes the param
 * object, or an empty map, to the handler through JsonHelper.
 */
using System.Collections.Generic;
using System.Text;
using Cynelor.Treenet.Interface;
using MiniJSON;

// Hands each game server reply {"function": token, "param": {...}} to its handler, then lets ServerRequest send the next command.
public class JsonResultDispatcher : IPacketProcessor {
    readonly Dictionary<string, IProcessJsonResult> m_results;

    public JsonResultDispatcher() {
        var iap = new IapValidateResult();
        var playerData = new PlayerDataResult();
        m_results = new Dictionary<string, IProcessJsonResult> {
            { "sys", new SystemResult() },
            { "login", new LoginResult() },
            { "playgame", new PlayGameResult() },
            { "updateplayerdata", playerData },
            { "buy", playerData },
            { "buyrandomeffectitem", playerData },
            { "depositreward", playerData },
            { "adreward", playerData },
            { "upointcanceltransaction", playerData },
            { "strengthenattributes", new StrengthenAttributeResult() },
            { "treasureslotunlock", new TreasureSlotUnlockResult() },
            { "playerquery", new QueryRankingDataResult() },
            { "friendscore", new FriendScoreResult() },
            { "invitefriend", new InviteFriendResult() },
            { "sendmail", new SendMailResult() },
            { "receivemail", new ReceiveMailResult() },
            { "receiveallmail", new ReceiveAllMailResult() },
            { "requestuserinfo", new RequestUserInfoResult() },
            { "goldenfinger", new GoldenFingerResult() },
            { "iap", iap },
            { "mgiapvalidate", iap },
            { "wpiapvalidate", iap },
            { "upointiapvalidate", iap },
            { "ljiapvalidate", new LJIapStartPurchaseResponse() },
            { "upointpurchasestart", new UPointStartPurchaseResponse() },
            { "upointqueryprice", new UPointQueryPriceResult() },
        };
    }

    public void Process(IPacket packet) {
        // Non-JSON packets return here, before the try, so they do not trigger GetResponse.
        if (packet.Cmd != (ushort)CmdTypeC.JSon) return;
        try {
            var reply = Json.Deserialize(Encoding.UTF8.GetString(packet.Body)) as Dictionary<string, object>;
            IProcessJsonResult result;
            // An unknown token or a body that isn't a JSON object skips the handler but still
            // reaches the finally.
            if (reply != null && m_results.TryGetValue(reply["function"] as string, out result)) {
                object param;
                reply.TryGetValue("param", out param);
                // A string param is parsed again by JsonHelper's object constructor.
                result.ProcessResult(new JsonHelper(param ?? new Dictionary<string, object>()));
            }
        } finally {
            // Runs for every JSON packet, even when parsing or the handler throws, so a failing
            // reply still lets ServerRequest move on.
            UnitySingleton<ServerRequest>.Instance.GetResponse();
        }
    }
}
