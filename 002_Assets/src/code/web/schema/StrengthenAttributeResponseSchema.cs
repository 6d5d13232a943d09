/*
 * Keys read from the "strengthenattributes" response: kind, new level and the remaining coins.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class StrengthenAttributeResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "strengthenattributes";
    public const String KindToken = "kind";
    public const String LevelToken = "level";
    public const String GoldCoinToken = "GoldCoin";
  }
}
