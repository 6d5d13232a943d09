using System;

namespace SpeedRunning.Schema.Json
{
  /// <summary>
  /// Derives from the request base, so "result" and "error" are not inherited. "Ap" and "GiftPoint"
  /// are capitalised.
  /// </summary>
  public class MailResponseSchema : DefaultRequestJsonSchema
  {
    /// <summary>
    /// 發送
    /// </summary>
    public const String FunctionToken_SendMail = "sendmail";
    /// <summary>
    /// 接收
    /// </summary>
    public const String FunctionToken_ReceiveMail = "receivemail";
    /// <summary>
    /// 全部接收
    /// </summary>
    public const String FunctionToken_ReceiveAllMail = "receiveallmail";
    /// <summary>
    /// 郵件ID
    /// </summary>
    public const String MailGuidToken = "mailguid";
    /// <summary>
    /// 郵件盒子
    /// </summary>
    public const String MailBoxToken = "mailbox";
    /// <summary>
    /// 送出標記
    /// </summary>
    public const String SendMailMarkToken = "sendmark";
    /// <summary>
    /// 收件者ID
    /// </summary>
    public const String ReceiverFBIDToken = "receiver";
    /// <summary>
    /// 體力
    /// </summary>
    public const String ApToken = "Ap";
    /// <summary>
    /// 全滿時間
    /// </summary>
    public const String FulltimeToken = "fulltime";
    /// <summary>
    /// 禮物點
    /// </summary>
    public const String GiftPointToken = "GiftPoint";
  }
}
