/*
 * Holds the "buyrandomeffectitem" function token on top of the shared request keys.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class BuyRandomEffectItemRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "buyrandomeffectitem";
  }
}
