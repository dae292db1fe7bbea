/*
 * Lists the player's missions in a VirtualList, rebuilding and re-sorting them on open and
 * whenever UpdateMission fires; each row is filled by ItemMission from the Mission stored in its
 * data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex
{
    public class MissionUI : BaseUI
    {
        public Button bg;
        public VirtualList list;

        public MissionUI() : base(EnumsUI.MissionUI)
        {
        }

        protected override void OnInit()
        {
            InitEvent();
        }

        void InitEvent()
        {
            EventMgr.Instance().AddListener(EventDefines.UpdateMission, _uiname, _ => { Refresh(); });
            bg.onClick.AddListener(() => { CloseSelf<MissionUI>(); });
            list.itemRenderer = (index, item) =>
            {
                // The cast means GenList must be given Mission objects.
                item.GetComponent<ItemMission>().Init(index, (Mission) item.Data.content, this);
            };
        }

        public override void OnOpen(params object[] param)
        {
            Refresh();
        }

        public void Refresh()
        {
            // Copying into a new list keeps the sort from reordering the collection MissionMgr
            // returned.
            List<Mission> missions = new List<Mission>();
            var missionsTmp = MissionMgr.Instance().GetMissions();
            for (int i = 0; i < missionsTmp.Count; i++)
            {
                missions.Add(missionsTmp[i]);
            }

            missions.Sort((a, b) =>
            {
                // bool CompareTo gives -1, 0 or 1 with false first; the doubled claim term
                // outweighs achievement, so unclaimed missions lead and within each group achieved
                // ones come first, e.g. achieved-unclaimed against unachieved-claimed gives -1 - 2
                // = -3.
                return -a.IsAchieved().CompareTo(b.IsAchieved()) +
                       2 * a.isClaimed.CompareTo(b.isClaimed);
            });
            list.GenList(missions);
        }

        public override void OnClose()
        {
            base.OnClose();
        }

        public override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
