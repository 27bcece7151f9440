/*
 * Runs the prize wheel: it lists the configured items and draws one by weight, then grants its
 * reward through PlayerManager.
 */
using System.Linq;

namespace Altalix
{
    public class PrizeWheelManager
    {
        [Inject]
        public GameDefManager gameDefManager { private get; set; }
        [Inject]
        public PlayerManager playerManager { private get; set; }

        public PrizeWheelItemDef[] getPrizeItems()
        {
            // ToArray returns a new array each time.
            return gameDefManager.prizeWheelItems.ToArray();
        }

        /// <summary>
        /// 抽取奖励，并发放
        /// </summary>
        /// <returns></returns>
        public PrizeWheelItemDef NextRewardItemAndGive()
        {
            // The weighted pool is rebuilt from gameDefManager on every draw, so changes to the
            // item list take effect immediately.
            var random = new IntWeightGroupRandom<PrizeWheelItemDef>();
            foreach (var def in gameDefManager.prizeWheelItems)
            {
                random.AddItem(def.weight, def);
            }

            var item = random.Next();
            playerManager.AddProp(new PropInfo()
            {
                type = (PropType)item.rewardType,
                number = item.rewardNumber
            });
            return item;
        }
    }
}
