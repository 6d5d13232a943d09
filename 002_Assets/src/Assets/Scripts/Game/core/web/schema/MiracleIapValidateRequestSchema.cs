/*
 * Holds the "mgiapvalidate" function token on top of the shared request keys.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class MiracleIapValidateRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "mgiapvalidate";
  }
}
