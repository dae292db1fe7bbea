/*
 * Drives the in-game HUD, which shows gold, tool count, the current, previous and next level, and
 * a timed bomb-reveal button unlocked by a rewarded ad. Gold and tool counts update through
 * EventMgr listeners registered once in OnInit, while OnOpen reads them straight from DbMgr and
 * RoleMgr. A reveal sets BlockMgr.isShowBomb, redraws the blocks around the player and starts a
 * once-per-second countdown kept in _task. OnClose cancels that task and, outside infinite mode,
 * reports minutes played since the stamp RefreshNormal stored in curTime.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex
{
    public class MainUI : BaseUI
    {
        public Button btnPause;
        public Image toolImg;
        public Text numTool;
        public Text numGold;
        public Button btnShowBomb;
        public Text levels;
        public Text lastLevel;
        public Text nextLevel;
        private DragExt _dragExt;
        private Text _bombText;
        private GameObject _lastLevelShow;
        private Image _btnImg;
        private Task _task;

        /// <summary>
        /// Timestamp from TimeMgr that OnClose subtracts from the current stamp; it is only
        /// refreshed on the non-infinite path through RefreshNormal.
        /// </summary>
        private int curTime;

        public MainUI() : base(EnumsUI.MainUI)
        {
        }

        protected override void OnInit()
        {
            InitEvent();
            _dragExt = toolImg.GetComponent<DragExt>();
            // The object two levels above the lastLevel text, so RefreshNormal hides the whole
            // previous-level display on level 1, not just the text.
            _lastLevelShow = lastLevel.transform.parent.parent.gameObject;
            _bombText = btnShowBomb.GetComponentInChildren<Text>();
            _bombText.enabled = false;
            // GetComponentInChildren checks the button's own GameObject first, so this can be the
            // button's own Image; SetBtnGray tints its material.
            _btnImg = btnShowBomb.GetComponentInChildren<Image>();
        }

        void InitEvent()
        {
            EventMgr.Instance().AddListener(EventDefines.UpdateGold, _uiname, (param) =>
            {
                Utils.ScrollNum(numGold, (int) param[0]);
            });
            btnPause.onClick.AddListener(() => { UIMgr.Instance().Open<SettingMain>(EnumsUI.SettingMain); });

            EventMgr.Instance().AddListener(EventDefines.UpdateTool, _uiname, (param) =>
            {
                numTool.text = "x" + RoleMgr.Instance().GetMyRole().GetTools().ToString();
            });

            btnShowBomb.onClick.AddListener(() =>
            {
                // Clicks during a running reveal are ignored, so no second ad is requested and no
                // second countdown is scheduled.
                if (BlockMgr.Instance().isShowBomb)
                {
                    return;
                }

                SDKMgr.Instance().LoadRewardAd(() =>
                {
                    SetBtnGray();
                    BlockMgr.Instance().isShowBomb = true;
                    int[] pos = RoleMgr.Instance().GetMyRolePos();
                    // The second element of GetMyRolePos is passed first, the same order every
                    // UpdateSurroundBlocks call here uses.
                    BlockMgr.Instance().UpdateSurroundBlocks(pos[1], pos[0]);
                    int times = 0;
                    _bombText.enabled = true;
                    // Restores the button and clears the reveal flag; the last tick runs it, and
                    // it is also passed to Schedule as its final argument.
                    Action act = () =>
                    {
                        SetBtnGray(false);
                        BlockMgr.Instance().isShowBomb = false;
                        _bombText.enabled = false;
                    };
                    _task = Scheduler.Instance.Schedule(() =>
                    {
                        // times is pre-incremented, so with showBombTime 5 the label reads 4, 3,
                        // 2, 1, 0 and the fifth tick ends the reveal, then redraws around wherever
                        // the player now stands.
                        _bombText.text = (Consts.showBombTime - (++times)).ToString();
                        if (times >= Consts.showBombTime)
                        {
                            act();
                            int[] curPos = RoleMgr.Instance().GetMyRolePos();
                            BlockMgr.Instance().UpdateSurroundBlocks(curPos[1], curPos[0]);
                        }
                    }, 1f, Consts.showBombTime, act);
                    MissionMgr.Instance().PushMissionProgress(missionIndex.mission7, 1);
                });
            });
        }

        public override void OnOpen(params object[] param)
        {
            bool infinite = InfiniteChanllenge.Instance().isInInfinite;
            levels.gameObject.SetActive(!infinite);
            RefreshGold();
            numTool.text = "x" + RoleMgr.Instance().GetMyRole().GetTools().ToString();
            RefreshToolBg();
            if (!infinite)
            {
                RefreshNormal();
            }
            else
            {
                levels.transform.parent.gameObject.SetActive(false);
            }
        }

        public void RefreshNormal()
        {
            int curLv = int.Parse(DbMgr.Instance().GetCurLv());
            levels.text = curLv.ToString();
            _lastLevelShow.SetActive(curLv > 1);
            // On level 1 _lastLevelShow is already hidden and this text becomes "0"; the empty
            // string only appears for a level below 1.
            lastLevel.text = curLv - 1 < 0 ? "" : (curLv - 1).ToString();
            nextLevel.text = (curLv + 1).ToString();
            levels.transform.parent.gameObject.SetActive(true);
            curTime = TimeMgr.GetCurStamp(true);
        }

        public override void OnClose()
        {
            base.OnClose();
            // Integer division drops partial minutes, e.g. 150 seconds gives 2.
            int minutes = (TimeMgr.GetCurStamp(true) - curTime) / 60;
            if (!InfiniteChanllenge.Instance().isInInfinite &&
                minutes > MissionMgr.Instance().GetMission(missionIndex.mission6).condition)
            {
                MissionMgr.Instance().PushMissionProgress(missionIndex.mission6, minutes);
            }

            if (_task != null)
            {
                // Cancels a running countdown so its callbacks stop touching this UI once it is
                // closed.
                Scheduler.Instance.UnSchedule(_task, false);
                _task = null;
            }
        }

        void SetBtnGray(bool isGrey = true)
        {
            var col = _btnImg.color;
            btnShowBomb.interactable = !isGrey;
            // Keeps the image color's RGB and only changes the material alpha, 0.99 while grey and
            // 1 otherwise.
            _btnImg.material.color = new Color(col.r, col.g, col.b, isGrey ? 0.99f : 1f);
        }

        public override void OnDispose()
        {
            base.OnDispose();
        }

        /// <summary>
        /// 刷新道具背景
        /// </summary>
        public void RefreshToolBg()
        {
            // Backgrounds come from the weapon part's items but are looked up by the id equipped
            // in the weaponR slot.
            var weaponDicts = AccessoryConfig.GetItems(EnumDressPart.weapon);
            int dressId = RoleMgr.Instance().GetMyRole().GetDressId(EnumDressPart.weaponR);
            toolImg.sprite = ResMgr.Instance().GetImgLoadRes(weaponDicts[dressId].toolBg);
        }

        public void RefreshGold()
        {
            numGold.text = DbMgr.Instance().ReadMyRoleData(EnumRoleData.GOLD).ToString();
        }
    }
}
