/*
 * Keys used to read the "adreward" response, added to the result, param and error keys of the base
 * class.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class ADRewardResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "adreward";

    /// <summary>
    /// 鑽石
    /// </summary>
    public const String JewelToken = "Jewel";

    public const String ADRewardCountToken = "ADRewardCount";
  }
}
