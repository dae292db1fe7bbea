/*
 * Holds one daily mission: its config row, the chosen target and reward, its progress and its
 * claimed state. It can also pay out its gold reward.
 */
using UnityEngine;

namespace TaltaNex
{
    /// <summary>
    /// 当天的一个任务，id是它在Mission表里的行。
    /// </summary>
    public class Mission
    {
        public int id;
        public int index;//MissionSub.index
        public int randomNum;//condition和num数组的下标
        public int condition;
        public int num;//奖励金币数
        public int progress;
        public bool isClaimed;

        /// <summary>
        /// fromDb为false时是新抽的任务：随机randomNum并取对应的condition和num。
        /// </summary>
        public Mission(int id, MissionSub sub, bool fromDb)
        {
            this.id = id;
            index = sub.index;
            if (!fromDb)
            {
                // The index is capped by the shorter of the two lists so both lookups stay in
                // range. For example, 3 conditions and 2 rewards give an index of 0 or 1. When
                // fromDb is true these three fields stay 0 here.
                randomNum = Random.Range(0, System.Math.Min(sub.condition.Count, sub.num.Count));
                condition = sub.condition[randomNum];
                num = sub.num[randomNum];
            }
        }

        public bool IsAchieved()
        {
            return progress >= condition;
        }

        //领取奖励：加金币，通知旧的金币数，播放收集金币效果
        public void GetRewards(RectTransform trans)
        {
            int oldCoins = DbMgr.Instance().ReadMyRoleData(EnumRoleData.GOLD);
            DbMgr.Instance().SetMyRoleData(EnumRoleData.GOLD, oldCoins + num);
            // The broadcast carries the gold total before the reward, not the new one.
            EventMgr.Instance().Broadcast(EventDefines.UpdateGold, oldCoins);
            // The coins fly to a point 165 px left of the screen's right edge and 100 px below its
            // top.
            Utils.PlayCollectEff(trans.anchoredPosition, new Vector3(Screen.width - 165, Screen.height - 100, 0), "Gold");
        }
    }
}
