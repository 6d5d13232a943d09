/*
 * Wraps a JSON string as a UTF-8 command; Length counts bytes, so "é" gives 2.
 */
using System;
using System.Text;

public class JSonCmd : INetCmd {
    readonly byte[] m_content;

    public JSonCmd(string json) {
        m_content = Encoding.UTF8.GetBytes(json);
    }

    public Enum Protocol { get { return CmdTypeC.JSon; } }
    public byte[] Content { get { return m_content; } }
    public int Length { get { return m_content.Length; } }
}
