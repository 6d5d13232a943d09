using System;

namespace SpeedRunning.Schema.Json
{
  /// <summary>
  /// One schema for three functions. The receiver key is "receiver" and the sender key is
  /// "senderfbid".
  /// </summary>
  public class MailRequestSchema : DefaultRequestJsonSchema
  {
    /// <summary>
    /// 發送
    /// </summary>
    public const String FunctionToken_SendMail = "sendmail";
    /// <summary>
    /// 收件者ID
    /// </summary>
    public const String ReceiverFBidToken = "receiver";
    /// <summary>
    /// 接收
    /// </summary>
    public const String FunctionToken_ReceiveMail = "receivemail";
    /// <summary>
    /// 傳送者
    /// </summary>
    public const String SenderFBIDToken = "senderfbid";
    /// <summary>
    /// 回禮
    /// </summary>
    public const String SendBackToken = "sendback";
    /// <summary>
    /// 全部接收
    /// </summary>
    public const String FunctionToken_ReceiveAllMail = "receiveallmail";
  }
}
