/*
 * Command codes for client and server, kinds of network event, server result codes, and contracts
 * for commands, JSON results and player IDs.
 */
using System;

public enum CmdTypeC {
    Empty,
    Login,
    AppVerC,
    EnterBattle,
    FinishBattle,
    Composite,
    JSon,
}

public enum CmdTypeS {
    Empty,
    ThroughputTest,
    AppVerS,
    EnterBattleResult,
    RewardInfo,
    LoginResult,
}

public enum NetEventType {
    None,
    Accept,
    Connecting,
    Connected,
    Disconnect,
    ShutDown,
}

/// <summary>
/// OK is zero and every error is negative, so a sign test separates success from failure. The
/// numbering jumps from -8 to -20.
/// </summary>
public enum ServerResult {
    OK = 0,
    ERR_UNKNOWN = -1,
    ERR_NOT_FOUND = -2,
    ERR_TIMEOUT = -3,
    ERR_INVALID_SESSION = -4,
    ERR_INCORRECT_DATA = -5,
    ERR_DB_FAILED = -6,
    ERR_REQUEST_FAILED = -7,
    ERR_INVALID_TOKEN = -8,
    ERR_INVALID_RECEIPT = -20,
    ERR_RECEIPT_PAID = -21,
}

/// <summary>
/// Protocol is typed as Enum, so any command enum, such as CmdTypeC, can fill it.
/// </summary>
public interface INetCmd {
    Enum Protocol { get; }
    byte[] Content { get; }
    int Length { get; }
}

public interface IProcessJsonResult {
    void ProcessResult(JsonHelper jsonData);
}

public interface ICustomCallReceiver {
    /// <summary>
    /// Both IDs have a getter and a setter, so an implementer must store both.
    /// </summary>
    int OwnerPlayerId { get; set; }
    int NetworkPlayerId { get; set; }
}
