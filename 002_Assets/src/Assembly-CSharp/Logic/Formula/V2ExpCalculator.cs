/*
 * Computes experience for a run as a base of 50·level^0.7. A completed run adds level^1.15 times
 * the seconds left under 360, times (1 + ExpBonusRate).
 */
using UnityEngine;

namespace SpeedRunning.Formula
{
    internal class V2ExpCalculator : IExpCalculator
    {
        #region implemented abstract members of Calculator
        public bool IsCompleted { get; set; }

        public int CurrentLevel { get; set; }

        public double SpentSeconds { get; set; }

        public float ExpBonusRate { get; set; }

        public float Calculate()
        {
            var exp = Mathf.Pow(CurrentLevel, 0.7f) * 50;
            if (this.IsCompleted)
            {
                var bonusExp = Mathf.Pow(CurrentLevel, 1.15f);
                var bonusTime = 360 - (float)SpentSeconds;
                // Floors the time factor at 1, so slow runs still earn some bonus. For example,
                // level 1 with 300 seconds and a rate of 0.5 gives 50 + 1·60·1.5 = 140.
                bonusTime = bonusTime < 1 ? 1f : bonusTime;
                var expBonusRate = 1 + ExpBonusRate;

                exp += bonusExp * bonusTime * expBonusRate;
            }
            return exp;
        }
        #endregion
    }
}
