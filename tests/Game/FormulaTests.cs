/*
 * Checks the run's EXP formulas and the priority queue against values recomputed with System.Math.
 * A run earns a base of 50 × level^0.7, and a completed run adds a time bonus on top.
 */
using System;
using SpeedRunning.Formula;
using Xunit;

namespace Tests.Game
{
    // The run's EXP formulas (LevelControl's calculators) and the update queue, on the engine stand-in's Mathf.
    public class FormulaTests
    {
        /// <summary>
        /// For example, level 10 gives 10^0.7 × 50 ≈ 5.012 × 50 ≈ 250.6.
        /// </summary>
        static float Base(int level) { return (float)Math.Pow(level, 0.7) * 50f; }

        [Fact]
        public void CompletedRunAddsTimeBonusScaledByBonusRate()
        {
            var c = new V2ExpCalculator { CurrentLevel = 10, IsCompleted = true, SpentSeconds = 60, ExpBonusRate = 0.5f };
            // 60 s spent gives a factor of 300 and the bonus rate 0.5 scales the bonus by 1.5:
            // about 250.6 + 14.13 × 300 × 1.5 ≈ 6608. An uncompleted run earns only the base.
            Assert.Equal(Base(10) + (float)Math.Pow(10, 1.15) * 300f * 1.5f, c.Calculate(), 1);
            c.IsCompleted = false;
            Assert.Equal(Base(10), c.Calculate(), 2);
        }

        [Fact]
        public void RunLongerThanSixMinutesStillGetsOneSecondOfBonus()
        {
            var c = new V2ExpCalculator { CurrentLevel = 4, IsCompleted = true, SpentSeconds = 500, ExpBonusRate = 0f };
            // At 500 s the factor drops to 1 and does not go lower. With rate 0 the bonus is just
            // 4^1.15 ≈ 4.92 on top of the base.
            Assert.Equal(Base(4) + (float)Math.Pow(4, 1.15), c.Calculate(), 2);
        }

        [Fact]
        public void ExpLimitOfCompletedRunIs210TimesTheLevelBonus()
        {
            var c = new ExpLimitCalculator { CurrentLevel = 7, IsCompleted = true };
            // The limit uses a fixed factor of 210 and takes no spent time or bonus rate.
            Assert.Equal(Base(7) + (float)Math.Pow(7, 1.15) * 210f, c.Calculate(), 1);
        }

        [Fact]
        public void QueueServesLowestPriorityFirstAndEqualPrioritiesInArrivalOrder()
        {
            var q = new PriorityQueue<string>();
            q.Enqueue("b1", 2); q.Enqueue("a", 1); q.Enqueue("b2", 2);
            // Reinsert moves "a" from priority 1 to 3, so it is served last. b1 and b2 share
            // priority 2 and come out in the order they were enqueued, and an empty queue returns
            // null.
            q.Reinsert("a", 3);
            Assert.Equal("b1", q.Dequeue());
            Assert.Equal("b2", q.Dequeue());
            Assert.Equal("a", q.Dequeue());
            Assert.Null(q.Dequeue());
        }
    }
}
