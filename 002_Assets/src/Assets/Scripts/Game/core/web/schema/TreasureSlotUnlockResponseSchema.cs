/*
 * Keys read from the "treasureslotunlock" response: the unlocked slot and the remaining jewels and
 * coins.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class TreasureSlotUnlockResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "treasureslotunlock";
    public const String UnlockSlotToken = "unlockslot";
    public const String JewelToken = "Jewel";
    public const String GoldCoinToken = "GoldCoin";
  }
}
