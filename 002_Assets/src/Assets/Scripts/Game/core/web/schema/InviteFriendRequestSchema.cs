/*
 * Holds the "invitefriend" token and the key that names the invited friend.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class InviteFriendRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "invitefriend";

    public const String FriendFbidToken = "friendfbid";
  }
}
