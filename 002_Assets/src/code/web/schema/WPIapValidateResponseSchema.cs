/*
 * Keys read from the "wpiapvalidate" response: callback URL and store id.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class WPIapValidateResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "wpiapvalidate";
    public const String CallBackUrl = "cburl";
    public const String StoreId = "storeid";
  }
}
