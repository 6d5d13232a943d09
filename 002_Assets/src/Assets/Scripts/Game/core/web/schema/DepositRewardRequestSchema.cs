/*
 * Keys for the "depositreward" request, which names a reward by id and by type.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class DepositRewardRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "depositreward";
    public const String RewardIDToken = "rewardID";
    public const String RewardType = "rewardType";
  }
}
