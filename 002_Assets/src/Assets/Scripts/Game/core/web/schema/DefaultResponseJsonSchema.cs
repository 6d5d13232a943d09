/*
 * Top-level response keys, inherited by the response schema classes that derive from this one.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class DefaultResponseJsonSchema
  {
    public const String ResultToken = "result";
    public const String ParamToken = "param";
    public const String ErrorToken = "error";
  }
}
