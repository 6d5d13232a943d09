using System;

// A command of the given payload size (zero bytes), for throughput tests.
public class LargeCmd : INetCmd {
    readonly byte[] m_content;

    public LargeCmd(int size) {
        m_content = new byte[size];
    }

    public Enum Protocol { get { return CmdTypeC.Empty; } }
    public byte[] Content { get { return m_content; } }
    public int Length { get { return m_content.Length; } }
}
