using UnityEngine;

namespace Altalix
{
    /// <summary>
    /// Draws the number of the next block. The rule used is the one with the smallest maxBlockNum
    /// not below the table's highest number (the largest rule once the table outgrows them all);
    /// its start balls are drawn by weight.
    /// </summary>
    public class BlockGenerator
    {
        public BlockGenRuleDef[] ruleDefs { get; set; }

        /// <summary>
        /// The highest number on the table, set by the game before each draw.
        /// </summary>
        public int highestNum { get; set; }

        public void OnReset()
        {
            highestNum = 0;
        }

        public int NextNum()
        {
            var rule = FindRule(highestNum);
            var random = new IntWeightGroupRandom<int>();
            if (rule?.startBalls != null)
            {
                foreach (var ball in rule.startBalls) random.AddItem(ball.Weight, ball.BallId);
            }
            var num = random.Next();
            if (num < 1)
            {
                // No rule or no ball to draw from: the smallest block.
                Debug.LogWarning($"[BlockGenerator] no block rule for highest number {highestNum}");
                num = 1;
            }
            return num;
        }

        private BlockGenRuleDef FindRule(int num)
        {
            BlockGenRuleDef fit = null;
            BlockGenRuleDef largest = null;
            foreach (var rule in ruleDefs ?? new BlockGenRuleDef[0])
            {
                if (rule.maxBlockNum >= num && (fit == null || rule.maxBlockNum < fit.maxBlockNum)) fit = rule;
                if (largest == null || rule.maxBlockNum > largest.maxBlockNum) largest = rule;
            }
            return fit ?? largest;
        }
    }
}
