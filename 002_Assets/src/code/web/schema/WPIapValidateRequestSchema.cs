/*
 * Holds the "wpiapvalidate" token and the store id key.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class WPIapValidateRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "wpiapvalidate";
    public const String StoreId = "storeid";
  }
}
