/*
 * Holds the "requestuserinfo" token and the key of the target guid.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class RequestUserInfoRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "requestuserinfo";
    public const String TargetGuidToken = "targetguid";
  }
}
