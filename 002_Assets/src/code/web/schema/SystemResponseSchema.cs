/*
 * Keys read from the "sys" response: its type, the file version and the store URL, with the type
 * values listed in the enum below.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class SystemResponseSchema : DefaultResponseJsonSchema
  {
    /// <summary>
    /// 通訊 Function token
    /// 參考值 SystemResponseSchema.FunctionToken
    /// </summary>
    public const String FunctionToken = "sys";

    public const String SysTypeToken = "st";
    public const String FileVersionToken = "fv";
    public const String StoreUrlToken = "storeurl";


    /// <summary>
    /// Explicit values, so casting the integers 0, 1 and 2 gives these three members.
    /// </summary>
    public enum SysType
    {
      AppVerTooOld = 0,
      FileVerTooOld = 1,
      TokenExpired = 2
    }
  }
}
