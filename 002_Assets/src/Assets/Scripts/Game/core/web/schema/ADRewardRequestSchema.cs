/*
 * Holds the "adreward" function token; the shared request keys come from the base class.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class ADRewardRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "adreward";
  }
}
