/*
 * Top-level request keys, inherited as constants by the schema classes that derive from this one.
 */
using System;


namespace SpeedRunning.Schema.Json
{
  public class DefaultRequestJsonSchema
  {
    public const String PurposeToken = "function";
    public const String ParamToken = "param";
    public const String GuidToken = "guid";
    public const String AccessToken = "access";
  }
}
