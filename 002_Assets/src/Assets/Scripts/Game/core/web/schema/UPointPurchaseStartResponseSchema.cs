/*
 * Keys read from the "upointpurchasestart" response: transaction id, amount, store id and callback
 * URL.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class UPointPurchaseStartResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "upointpurchasestart";
    public const String TrxId = "transactionid";
    public const String Amount = "amount";
    public const String StoreId = "storeid";
    public const String CallbackUrl = "callbackurl";

  }
}
