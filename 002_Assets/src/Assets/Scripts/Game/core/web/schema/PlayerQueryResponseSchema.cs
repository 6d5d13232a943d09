/*
 * Keys read from the "playerquery" response: the score list and the player's own rank.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class PlayerQueryResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "playerquery";
    public const String PlayerScoresToken = "playerscores";
    public const String MyRankToken = "myrank";
  }
}
