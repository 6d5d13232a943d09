/*
 * Holds the "mgiapvalidate" token. It derives from the request base class, not the response one.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class MiracleIapValidateResponseSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "mgiapvalidate";
  }
}
