/*
 * Keys for the "playgame" request, naming the items, character, skateboard and treasure used in
 * the run.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class PlayGameRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "playgame";
    public const String UseItems = "useitems";
    public const String UseCharacter = "usecharacter";
    public const String UseSkateBoard = "useskateboard";
    public const String UseTreasure = "usetreasure";
  }
}
