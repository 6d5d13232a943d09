/*
 * Keys read from the "invitefriend" response: the invited-friend list, reward and gift ids, and
 * the reward list with its received flag. The reward keys below all carry the "key_" prefix.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class InviteFriendResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "invitefriend";

    public const String InvitedFriendsListToken = "invitedfriendslist";
    /// <summary>
    /// The same "id" string as FbValidateResponseIdToken in LoginRequestSchema.
    /// </summary>
    public const String FbValidateResponseIdToken = "id";
    public const String RewardIdToken = "rewardid";
    public const String Gift1IdToken = "gift1id";
    public const String Gift2IdToken = "gift2id";
    public const String RewardListToken = "rewardlist";
    public const String RewardGotToken = "rewardgot";

    /* token for reward gained */
    public const String KeySkateboardToken = "key_skateboard";
    public const String KeyTreasureToken = "key_treasure";
    public const String KeyCharacterToken = "key_character";
    public const String KeyGoldCoin = "key_goldcoin";
    public const String KeyJewel = "key_jewel";
    public const String KeyAp = "key_ap";
    public const String KeyGiftPoint = "key_giftpoint";
  }
}
