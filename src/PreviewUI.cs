/*
 * Runs the lobby screen shown before play: it builds the block map and the player's role once,
 * frames the role with the camera, and opens the help, mission, roulette, rank, settings and dress
 * screens from its buttons. Clicking the background, or starting the infinite challenge, opens
 * MainUI, redraws the blocks around the player and closes this screen. OnClose hands the camera
 * back to follow the role, using the infinite tween time when the challenge button set isInfinite,
 * then clears that flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex
{
    public class PreviewUI : BaseUI
    {
        public Button btnHelp;
        public Button bg;
        public Button btnSetting;
        public Button btnDress;
        public Button btnInfinite;
        public Button btnRank;
        public Button btnRoulette;
        public Button btnMission;
        public Text numGold;
        private Role _myRole;
        private bool _firstOpen = true;
        /// <summary>
        /// Height and angle used for the camera here and passed on to DressMain when it opens.
        /// </summary>
        private int _cameraHeight = 10;
        private int _cameraDegree = 7;
        /// <summary>
        /// The camera target sits this far along z from the role, e.g. a role at z 0 gives a target
        /// at z 6.
        /// </summary>
        private int _offsetZ = 6;
        private SDKMgr _sdkMgr;
        private bool isInfinite;

        public PreviewUI() : base(EnumsUI.PreviewUI)
        {
        }

        protected override void OnInit()
        {
            InitEvent();
            BlockMgr.Instance().GenBlockMap();
            var ids = DbMgr.Instance().ReadMyRoleDressIds();
            RoleMgr.Instance()
                .InitRoles(Enums.Instance().GetValue("role" + ids[EnumDressPart.Charac]), true);
            RoleMgr.Instance().GetMyRole().UpdateAllDress(ids, false);
        }

        void InitEvent()
        {
            btnHelp.onClick.AddListener(() => { UIMgr.Instance().Open<HelpUI>(EnumsUI.HelpUI); });
            btnMission.onClick.AddListener(() => { UIMgr.Instance().Open<MissionUI>(EnumsUI.MissionUI); });
            btnRoulette.onClick.AddListener(() => { UIMgr.Instance().Open<Roulette>(EnumsUI.Roulette); });
            btnRank.onClick.AddListener(() => { UIMgr.Instance().Open<RankUI>(EnumsUI.RankUI); });
            EventMgr.Instance().AddListener(EventDefines.UpdateGold, _uiname, (param) =>
            {
                Utils.ScrollNum(numGold, (int) param[0]);
            });
            bg.onClick.AddListener(ClickBg);
            btnSetting.onClick.AddListener(() => { UIMgr.Instance().Open<SettingMain>(EnumsUI.SettingMain); });
            btnDress.onClick.AddListener(() =>
            {
                UIMgr.Instance().Open<DressMain>(EnumsUI.DressMain, this, _cameraHeight, _cameraDegree);
            });
            btnInfinite.onClick.AddListener(() =>
            {
                Mission mission = MissionMgr.Instance().GetMission(missionIndex.mission11);
                // Once mission11 is achieved, the challenge is refused with a notice and no state
                // changes.
                if (mission != null && mission.IsAchieved())
                {
                    UIMgr.Instance().Open<Notify>(EnumsUI.Notify, "已完成今日挑战");
                    return;
                }

                // Set before ClickBg because ClickBg closes this screen and OnClose reads the flag
                // to pick the camera tween time.
                isInfinite = true;
                MissionMgr.Instance().PushMissionProgress(missionIndex.mission4, 1);
                // The normal block map is cleared before InfiniteChanllenge builds its own, then
                // the role restarts on it.
                BlockMgr.Instance().ClearBlockMap();
                InfiniteChanllenge.Instance().GenBlockMap();
                RoleMgr.Instance().Restart(true, true);
                ClickBg();
            });
        }

        public override void OnOpen(params object[] param)
        {
            CameraMgr.Instance.SetLightStr(0);
            Role myRole = RoleMgr.Instance().GetMyRole();
            Vector3 pos = myRole.GetTransform().position;
            Vector3 cameraPos = new Vector3(pos.x, pos.y, pos.z + _offsetZ);
            // The first open snaps camera and role into place; later opens tween them, the role
            // over 0.6.
            if (_firstOpen)
            {
                CameraMgr.Instance.SetPos(cameraPos, _cameraHeight, _cameraDegree);
                myRole.SetRotation(new Vector3(0, 180, 0));
                _firstOpen = false;
            }
            else
            {
                CameraMgr.Instance.TweenCameraPos(cameraPos, _cameraHeight, _cameraDegree, Consts.cameraMoveTime);
                myRole.TweenRotation(new Vector3(0, 180, 0), 0.6f);
            }

            RefreshGold();
        }

        public override void OnAfterOpen(params object[] param)
        {
            base.OnAfterOpen(param);
            // The first open parameter must be a bool; true opens help as if its button were
            // clicked.
            if ((bool) param[0])
            {
                btnHelp.onClick.Invoke();
            }
        }

        public override void OnClose()
        {
            base.OnClose();
            CameraMgr.Instance.SetLightStr(1);
            float tween = isInfinite ? Consts.cameraInfinitMoveTime : Consts.cameraMoveTime;
            CameraMgr.Instance.TweenFollowRole(tween);
            RoleMgr.Instance().GetMyRole().TweenRotation(Vector3.zero, tween);
            UIMgr.Instance().PushUIObj(_myRole);
            isInfinite = false;
        }

        public override void OnDispose()
        {
            base.OnDispose();
            UIMgr.Instance().PushUIObj(_myRole);
        }

        public void RefreshGold()
        {
            numGold.text = DbMgr.Instance().ReadMyRoleData(EnumRoleData.GOLD).ToString();
        }

        public void ClickBg()
        {
            // MainUI is opened before this screen closes, and the blocks around the player are
            // redrawn for play.
            UIMgr.Instance().Open<MainUI>(EnumsUI.MainUI);
            int[] pos = RoleMgr.Instance().GetMyRolePos();
            BlockMgr.Instance().UpdateSurroundBlocks(pos[1], pos[0]);
            CloseSelf<PreviewUI>();
        }
    }
}
