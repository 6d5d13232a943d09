/*
 * Holds the "upointqueryprice" function token for requests.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class UPointQueryPriceRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "upointqueryprice";
  }
}
