/*
 * Keys for the "friendscore" reply's friend entries. It derives from the request base class, so
 * its inherited constants are the request keys, not result or error.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class FriendScoreResponseSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "friendscore";
    public const String FriendToken = "friends";
    public const String FriendGUIDToken = "fguid";
    public const String ScoreToken = "score";
    public const String LastUseCharacterToken = "lastusecharacter";
  }
}
