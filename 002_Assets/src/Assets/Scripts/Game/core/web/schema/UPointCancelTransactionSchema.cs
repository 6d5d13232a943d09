/*
 * Keys for the "upointcanceltransaction" request, which names a transaction id and a store id.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class UPointCancelTransactionSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "upointcanceltransaction";
    public const String TrxId = "transactionid";
    public const String StoreId = "storeid";
  }
}
