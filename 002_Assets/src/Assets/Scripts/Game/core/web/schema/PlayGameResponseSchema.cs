/*
 * Keys read from the "playgame" response: Ap with its full time, jewels and coins.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class PlayGameResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "playgame";
    public const String ApToken = "Ap";
    public const String FulltimeToken = "fulltime";
    public const String JewelToken = "Jewel";
    public const String GoldCoinToken = "GoldCoin";
  }
}
