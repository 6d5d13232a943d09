/*
 * Holds the "ljiapvalidate" token and the store id key.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class LJIapValidateRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "ljiapvalidate";
    public const String StoreId = "storeid";
  }
}
