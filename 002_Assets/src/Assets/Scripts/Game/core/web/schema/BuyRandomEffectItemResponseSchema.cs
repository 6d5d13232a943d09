/*
 * Keys read from the "buyrandomeffectitem" response: the coin total and the new effect, plus the
 * inherited response keys.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class BuyRandomEffectItemResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "buyrandomeffectitem";
    public const String GoldCoinToken = "GoldCoin";
    public const String NewEffectToken = "newEffect";
  }
}
