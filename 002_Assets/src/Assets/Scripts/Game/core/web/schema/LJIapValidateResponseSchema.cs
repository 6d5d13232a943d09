/*
 * Keys read from the "ljiapvalidate" response: callback URL and store id.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class LJIapValidateResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "ljiapvalidate";
    public const String CallBackUrl = "cburl";
    public const String StoreId = "storeid";
  }
}
