namespace Cynelor.Net.Protocols {
    // Result of a lobby reply, cast from Cynelor.LorviRex.Messages.ResultCode; LobbySystem only tests for Success.
    public enum LobbyResult : ushort {
        /// <summary>
        /// Must stay 0; every handler compares the cast ResultCode against it.
        /// </summary>
        Success = 0,
    }
}
