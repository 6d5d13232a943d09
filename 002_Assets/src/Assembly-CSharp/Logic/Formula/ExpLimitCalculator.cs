/*
 * Computes an experience value from CurrentLevel as 50·level^0.7, plus 210·level^1.15 when
 * IsCompleted is set. For example, level 1 gives 50, or 260 when completed.
 */
using UnityEngine;

namespace SpeedRunning.Formula
{
    internal class ExpLimitCalculator : IExpCalculator
    {
        #region implemented abstract members of Calculator
        public bool IsCompleted { get; set; }

        public int CurrentLevel { get; set; }

        public float Calculate()
        {
            var exp = Mathf.Pow(CurrentLevel, 0.7f) * 50;
            if (this.IsCompleted)
            {
                var bonusExp = Mathf.Pow(CurrentLevel, 1.15f) * 210;

                exp += bonusExp;
            }
            return exp;
        }
        #endregion
    }
}
