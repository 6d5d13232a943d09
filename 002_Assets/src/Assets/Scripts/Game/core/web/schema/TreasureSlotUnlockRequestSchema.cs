/*
 * Keys for the "treasureslotunlock" request: how the slot is unlocked, and which slot.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class TreasureSlotUnlockRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "treasureslotunlock";
    public const String UnlockTypeToken = "unlocktype";
    public const String UnlockSlotToken = "unlockslot";
  }
}
