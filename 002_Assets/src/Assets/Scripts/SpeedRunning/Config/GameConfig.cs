/*
 * Static game limits, prices, item slot indices and attribute id ranges, plus helpers that turn an
 * attribute level into an attribute id.
 */
using System;

namespace SpeedRunning.Config
{
	public class GameConfig
	{
		public const int MaxPlayerLevel = 100;
		public const int MaxCharactersAvailable = 20;
		public const int MaxSkateBoardsAvailable = 20;
		public const int MaxItemsAvailable = 6;

		public const int MaxItemCount = 100;
		public const int MaxTreasuresAvailable = 132;

		public const uint MaxScoreLimit = 99999999;

		public static int[] CharacterRewardLevels = new int[] { 10, 20, 30 };
		public static int MaxCharacterLevel = 30;

		public static int[] SkateBoardRewardLevels = new int[] { 10, 20, 30 };
		public static int MaxSkateBoardLevel = 30;

		public static int MaxTreasureLevel = 30;

		public const int MaxAttributeLevel = 30;

		public const int MaxAp = 5;
		public const int MaxAttributeCount = 3;

		public const double ApRecoverTime = 480;

		public const int PreCostItemIndexRange = 2;

		public const int HPItemIndex = 0;
		public const int TimeItemIndex = 1;
		public const int EXPItemIndex = 2;
		public const int BoostItemIndex = 3;
		public const int RelayItemIndex = 4;
		public const int RandomEffectItemIndex = 5;

		/// <summary>
		/// Five entries, covering item indices 0 to 4; the random effect item has its own price
		/// constants below.
		/// </summary>
		public static ushort[] ItemPrice = new ushort[] { 800, 800, 800, 1600, 3000 };

		public const ushort RandomEffectItemPrice = 1200;
		public const ushort RandomEffectItemRefreshPrice = 600;

		/// <summary>
		/// Each attribute kind owns an id range starting at these values.
		/// </summary>
		public const ushort HP_AttributeID_RangeMin = 1;
		public const ushort Score_AttributeID_RangeMin = 501;
		public const ushort Money_AttributeID_RangeMin = 1001;

		public const float LevelUpSuccessMsgAutoCloseTime = 1.0f;

		public const float ShoppingSuccessAutoCloseTime = 2.0f;

		public const float MaxWattingTime = 30.0f;

		public static ushort GetHPAbilityID (int level)
		{
			// Level is capped at MaxAttributeLevel, then offset from the range start. HP level 1
			// gives 1, level 30 and above give 30, and Score level 5 gives 505; level 0 gives the
			// id just below the range.
			return (ushort)(HP_AttributeID_RangeMin + Math.Min (level, MaxAttributeLevel) - 1);
		}

		public static ushort GetScoreAbilityID (int level)
		{
			return (ushort)(Score_AttributeID_RangeMin + Math.Min (level, MaxAttributeLevel) - 1);
		}

		public static ushort GetMoneyAbilityID (int level)
		{
			return (ushort)(Money_AttributeID_RangeMin + Math.Min (level, MaxAttributeLevel) - 1);
		}
	}
}
