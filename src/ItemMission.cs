/*
 * Fills one mission row from a Mission and its MissionConfig entry. Depending on the mission's
 * state, the row shows progress text, the claim button or the claimed mark. Clicking claim grants
 * the rewards, marks the mission claimed in MissionMgr, then asks the owning MissionUI to refresh.
 * The click handler uses the mission and UI stored by Init, so Init must run before the button can
 * be pressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex {
    public class ItemMission : MonoBehaviour {

        public Text progress = null;
        public Text name = null;
        public Text desc = null;
        public Text numReward = null;
        public Image imgReward = null;
        public Button btnClaim = null;
        public Image claimed = null;
        private Mission mission = null;
        private MissionUI missionUI = null;

        private void Awake() {
            btnClaim.onClick.AddListener(() => {
                mission.GetRewards(imgReward.GetComponent<RectTransform>());
                MissionMgr.Instance().SetMissionClaimed(mission.id);
                missionUI.Refresh();
            });
        }

        public void Init(int index, Mission mission, MissionUI missionUI) {
            this.missionUI = missionUI;
            this.mission = mission;
            MissionSub info = MissionConfig.GetItems(mission.index);
            name.text = info.name;
            // info.desc is a format string and mission.condition fills its first slot, so "Win {0}
            // games" with condition 5 shows "Win 5 games".
            desc.text = string.Format(info.desc, mission.condition);
            imgReward.sprite = (info.rewardType == 0 ? ResMgr.Instance().GetImgLoadRes("dil_jb 1") : null);
            numReward.text = "x" + mission.num;
            progress.gameObject.SetActive(false);
            // Progress text such as 3/5 appears only while the mission is unfinished and
            // unclaimed. A finished mission shows the button instead, and a claimed one shows only
            // the claimed mark.
            if (mission.progress < mission.condition && !mission.isClaimed) {
                progress.gameObject.SetActive(true);
                progress.text = mission.progress + "/" + mission.condition;
            }

            claimed.gameObject.SetActive(mission.isClaimed);
            btnClaim.gameObject.SetActive(mission.progress >= mission.condition && !mission.isClaimed);
        }

        private void OnDestroy() {
            mission = null;
        }
    }
}
