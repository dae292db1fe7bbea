/*
 * Represents one roulette slot whose reward amount and kind come from LuckConfig by index.
 * GetRewards stores the reward: gold goes to role data and fragments go to SimpleStorage.
 * PlayEffect shows the reward popup. For gold, PlayEffect broadcasts the stored total minus the
 * reward, so it expects GetRewards to have run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex {
    public class ItemRoulette : MonoBehaviour {
        public Animator animator = null;
        public Text text = null;
        public Image img = null;
        private int index;
        private int num;     // 奖励币数量
        private int type;   // 奖励类型 0币 1碎片

        public void Init(int index) {
            // Even and odd slots play different light animations, so neighbouring slots alternate.
            animator.Play(index % 2 == 0 ? "light1" : "light2");
            num = LuckConfig.GetItems(index).num;
            type = LuckConfig.GetItems(index).type;
            text.text = num.ToString();
            this.index = index;
            img.sprite = ResMgr.Instance().GetImgLoadRes(type == 0 ? "dil_jb 1" : "dl_sp");
        }

        public void GetRewards() {
            if (type == 1) {
                GetFragment();
                return;
            }

            GetGold();
        }

        public void PlayEffect() {
            if (type == 1) {
                UIMgr.Instance().Open<Rewards>("Rewards", "dl_sp", num, "恭喜获得");
                return;
            }

            int _gold = DbMgr.Instance().ReadMyRoleData(EnumRoleData.GOLD);
            // Sends the total as it was before this reward, e.g. 150 stored after a 50 reward
            // sends 100.
            EventMgr.Instance().Broadcast("UpdateGold", _gold - num);
            UIMgr.Instance().Open<Rewards>("Rewards", "dil_jb 1", num, "恭喜获得");
        }

        private void GetGold() {
            int _gold = DbMgr.Instance().ReadMyRoleData(EnumRoleData.GOLD);
            DbMgr.Instance().SetMyRoleData(EnumRoleData.GOLD, _gold + num);
        }

        private void GetFragment() {
            int fragments = SimpleStorage.Instance().GetInt(prefName.fragment1.ToString());
            SimpleStorage.Instance().SetInt(prefName.fragment1.ToString(), fragments + num);
        }
    }
}
