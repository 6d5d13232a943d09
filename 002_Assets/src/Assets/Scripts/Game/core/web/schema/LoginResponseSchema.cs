/*
 * Keys read from the "login" response: user data, server time, daily reward, mail, purchase items,
 * error details and the new-user flag, plus the error codes defined below.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class LoginResponseSchema : DefaultResponseJsonSchema
  {
    /// <summary>
    /// 通訊 Function token
    /// 參考值 LoginResponseSchema.FunctionToken
    /// </summary>
    public const String FunctionToken = "login";

    /// <summary>
    /// 玩家資訊
    /// </summary>
    public const String UserToken = "user";

    /// <summary>
    /// Server 時間
    /// </summary>
    public const String TimeToken = "time";

    public const String DailyRewardToken = "dailyreward";

    public const String ActivityMailToken = "activitmail";

    public const String IapToken = "pitem";

    public const String ErrorTypeToken = "errid";
    public const String ErrorMsgToken = "errmsg";
    public const String IsNewUserToken = "newuser";

    /// <summary>
    /// LoginResponseSchema 定義的錯誤 token
    /// </summary>
    public enum LoginError
    {
      /// <summary>
      /// Every member has an explicit value, so casting an integer to LoginError depends on these
      /// exact numbers. Any other value, 0 for example, casts to no named member.
      /// </summary>
      TryLater = 3,
      ServerError = 4,
      GuidInvalid = 5,
      FbTokenInvalid = 6,
      FbFriendError = 7,
      FbLongLivedTokenError = 8,
      LJLoginFail = 9
    }
  }
}
