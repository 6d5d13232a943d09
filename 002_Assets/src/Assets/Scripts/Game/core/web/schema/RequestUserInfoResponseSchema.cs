/*
 * Holds only the "requestuserinfo" token for reading the response.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class RequestUserInfoResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "requestuserinfo";
  }
}
