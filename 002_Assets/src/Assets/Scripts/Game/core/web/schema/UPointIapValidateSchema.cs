/*
 * Keys for the "upointiapvalidate" request, which carries transaction ids, amount, error code and
 * info, result and store id. Its Result key is "result", the same string as
 * DefaultResponseJsonSchema.ResultToken.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class UPointIapValidateSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "upointiapvalidate";
    public const String UPointTId = "upointtid";
    public const String TrxId = "transactionid";
    public const String Amount = "amount";
    public const String ErrCode = "errcode";
    public const String ErrInfo = "errinfo";
    public const String Result = "result";
    public const String StoreId = "storeid";
  }
}
