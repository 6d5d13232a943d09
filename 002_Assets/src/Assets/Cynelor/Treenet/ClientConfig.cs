/*
 * Host, port and socket buffer size, handed to TreenetService.Setup as EventArgs.
 */
using System;

namespace Cynelor.Treenet {
    public class ClientConfig : EventArgs {
        public string Address { get; set; }
        public int Port { get; set; }
        public int BufferSize { get; set; }
    }
}
