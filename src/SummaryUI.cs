/*
 * End-of-round panel for both normal levels and the infinite challenge. OnOpen takes the pass flag
 * and the role from its parameters, shows victory or defeat, and may request a full-screen ad. The
 * buttons grant gold, skip or continue after a rewarded ad, or ask for a restart. OnClose reads
 * isPass and isRestartInfinite, which the buttons may have changed, to advance, restart or mark
 * the failure, then resets the role and camera unless a normal level was passed.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TaltaNex
{
    public class SummaryUI : BaseUI
    {
        public Button bg;
        public Transform victory;
        public Transform defeat;
        public Button extraReward;
        public Button reward;
        public Button jump;
        public Button restart;
        public Image goldImg;

        bool isPass = false;
        bool isRestartInfinite = false;
        Text _jumpText;
        Role role;

        public SummaryUI() : base(EnumsUI.SummaryUI) { }

        protected override void OnInit()
        {
            InitEvent();
            _jumpText = jump.GetComponentInChildren<Text>();
        }

        void InitEvent()
        {
            extraReward.onClick.AddListener(() =>
            {
                // The gold, the broadcast and the close all happen only inside the callback handed
                // to LoadRewardAd.
                SDKMgr.Instance().LoadRewardAd(() =>
                 {
                    int oldCoins = DbMgr.Instance().ReadMyRoleData(EnumRoleData.GOLD);
                    DbMgr.Instance().SetMyRoleData(EnumRoleData.GOLD, oldCoins + 100);
                    // Broadcasts the balance from before the addition.
                    EventMgr.Instance().Broadcast("UpdateGold", oldCoins);
                    Utils.PlayCollectEff(goldImg.rectTransform.anchoredPosition, new Vector3(Screen.width - 165, Screen.height - 100, 0), "Gold");

                    CloseSelf<SummaryUI>();
                });
            });
            reward.onClick.AddListener(() =>
            {
                int oldCoins = DbMgr.Instance().ReadMyRoleData(EnumRoleData.GOLD);
                DbMgr.Instance().SetMyRoleData(EnumRoleData.GOLD, oldCoins + 50);
                EventMgr.Instance().Broadcast("UpdateGold", oldCoins);
                Utils.PlayCollectEff(goldImg.rectTransform.anchoredPosition, new Vector3(Screen.width - 165, Screen.height - 100, 0), "Gold");
                CloseSelf<SummaryUI>();
            });

            jump.onClick.AddListener(() =>
            {
                SDKMgr.Instance().LoadRewardAd(() =>
                {
                    // In normal mode a skip counts as a pass, so OnClose moves on to the next
                    // level.
                    if (!InfiniteChanllenge.Instance().isInInfinite)
                    {
                        isPass = true;
                    }
                    isRestartInfinite = false;
                    CloseSelf<SummaryUI>();
                });
            });
            restart.onClick.AddListener(() =>
            {
                // OnClose restarts the infinite challenge only when this flag is set and infinite
                // mode is active.
                isRestartInfinite = true;
                CloseSelf<SummaryUI>();
            });
        }
        public override void OnOpen(params object[] param)
        {
            InfiniteChanllenge inChallenge = InfiniteChanllenge.Instance();
            _jumpText.text = inChallenge.isInInfinite ? "继续" : "跳关";
            // param[0] is the pass flag, false when no parameters arrive; param[1] must be a Role.
            isPass = param.Length != 0 ? (bool)param[0] : false;
            // Cleared here so a restart chosen at a previous close does not carry over.
            isRestartInfinite = false;
            role = (Role)param[1];

            victory.gameObject.SetActive(isPass);
            defeat.gameObject.SetActive(!isPass);

            if (isPass && !inChallenge.isInInfinite)
            {
                //闯关模式通关
                MissionMgr.Instance().PushMissionProgress(missionIndex.mission3, 1);
            }

            // Range(1, 101) yields 1 to 100, so the values 1 to 29 trigger the ad, a 29 percent
            // chance.
            if (UnityEngine.Random.Range(1, 101) < 30)
            {
                SDKMgr.Instance().LoadExpressFullScreenVideoAd();
            }
        }
        public override void OnClose()
        {
            base.OnClose();
            InfiniteChanllenge inChallenge = InfiniteChanllenge.Instance();
            if (role != null)
            {
                role.PlayIdle();
            }
            if (inChallenge.isInInfinite)
            {
                if (isRestartInfinite)
                {
                    inChallenge.Restart();
                }
                else
                {
                    if (!isPass)
                    {
                        MissionMgr.Instance().PushMissionProgress(missionIndex.mission9, 1);
                        //地图失败
                        inChallenge.ClearNumbers(true);
                        // The block lookup takes pos[1] first, then pos[0].
                        inChallenge.GetBlock(role.pos[1], role.pos[0]).MarkDeath();
                    }
                    else
                    {
                        MissionMgr.Instance().PushMissionProgress(missionIndex.mission11, 1);
                        RoleMgr.Instance().ClickHome();
                    }
                }
            }
            else
            {
                if (isPass)
                {
                    BlockMgr.Instance().Next();
                    UIMgr.Instance().GetUI<MainUI>(EnumsUI.MainUI).RefreshNormal();
                }
                else
                {
                    BlockMgr.Instance().Restart();
                }
            }
            // A passed normal level skips this. Every other outcome restarts the role, passing
            // isRestartInfinite as the second argument, and refocuses the camera on it.
            if (!isPass || inChallenge.isInInfinite)
            {
                RoleMgr.Instance().Restart(true, isRestartInfinite);
                CameraMgr.Instance.FollowRole();
            }
        }
        public override void OnDispose()
        {
            base.OnDispose();
        }
        void ShowBtns(bool isShow)
        {
            reward.gameObject.SetActive(isShow);
            restart.gameObject.SetActive(isShow);
        }
    }
}
