/*
 * Holds the "playerquery" function token for requests.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class PlayerQuerySchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "playerquery";
  }
}
