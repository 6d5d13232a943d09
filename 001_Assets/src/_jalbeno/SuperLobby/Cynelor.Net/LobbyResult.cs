namespace Cynelor.Net.Protocols {
    // Result of a lobby reply; the same values as Cynelor.LorviRex.Messages.ResultCode.
    public enum LobbyResult : ushort {
        Success = 0,
    }
}
