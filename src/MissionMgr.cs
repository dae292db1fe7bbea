/*
 * Keeps the day's missions. Init checks whether the stored date differs from today; if so, it
 * regenerates the mission table, and in every case it loads each stored row into memory. Progress
 * updates and claims change the in-memory Mission and write it back through DbMgr; progress
 * updates also broadcast UpdateMission.
 */
using System;
using System.Collections.Generic;

namespace TaltaNex
{
    /// <summary>
    /// 每日任务：从Mission表读出当天的任务；新的一天清表，重新抽任务写入表里。
    /// </summary>
    public class MissionMgr
    {
        private const int dailyNum = 5;//每天的任务数，含固定任务
        private static MissionMgr _instance;
        private List<Mission> _missions = new List<Mission>();

        public static MissionMgr Instance()
        {
            if (_instance == null)
            {
                _instance = new MissionMgr();
            }
            return _instance;
        }

        /// <summary>
        /// 启动时调用一次：当天第一次启动时累计登录天数加一、抽奖次数重置、重新抽任务；然后读出当天的任务。
        /// </summary>
        public void Init()
        {
            SimpleStorage storage = SimpleStorage.Instance();
            string today = DateTime.Now.ToString("yyyyMMdd");
            // Compares yyyyMMdd strings from the device's local clock, so only the first launch on
            // a new calendar day bumps the counters and redraws the missions.
            if (storage.GetString(prefName.lastLoginDay.ToString()) != today)
            {
                storage.SetString(prefName.lastLoginDay.ToString(), today);
                storage.SetInt(prefName.accumulateDay.ToString(), storage.GetInt(prefName.accumulateDay.ToString()) + 1);
                storage.SetInt(prefName.drawTimes.ToString(), Consts.drawTimes);
                GenMissions();
            }
            _missions.Clear();
            // Asks the database for every config index and skips those that come back null, so the
            // list ends up with only today's drawn missions.
            for (int i = 0; i < MissionConfig.GetList().Count; i++)
            {
                Mission mission;
                DbMgr.Instance().GetMission(i, out mission);
                if (mission != null)
                {
                    _missions.Add(mission);
                }
            }
        }

        //清表，抽当天的任务（固定任务必选），行ID是任务的index
        void GenMissions()
        {
            string table = DbMgr.Instance().missionTable;
            DbMgr.Instance().ClearTable(table);
            List<int> others = new List<int>();
            for (int i = 0; i < MissionConfig.GetList().Count; i++)
            {
                // Null config rows and the fixed mission are left out of the candidates, so the
                // fixed mission cannot be drawn twice.
                if (i != Consts.fixedMission && MissionConfig.GetItems(i) != null)
                {
                    others.Add(i);
                }
            }
            List<int> chosen = new List<int> { Consts.fixedMission };
            // Draws without replacement until five are chosen or the candidates run out. For
            // example, with 12 non-null configs including the fixed one, the day gets the fixed
            // mission plus 4 of the other 11.
            while (chosen.Count < dailyNum && others.Count > 0)
            {
                int k = UnityEngine.Random.Range(0, others.Count);
                chosen.Add(others[k]);
                others.RemoveAt(k);
            }
            foreach (int i in chosen)
            {
                Mission mission = new Mission(i, MissionConfig.GetItems(i), false);
                // The row id and the index column both hold the config index, next to the drawn
                // randomNum; the last two columns start as "0".
                SqliteHelper.Instance.InsertInto(table, new string[] { i.ToString(), i.ToString(), mission.randomNum.ToString(), "0", "0" });
            }
        }

        public List<Mission> GetMissions()
        {
            return _missions;
        }

        //不是今天的任务返回null
        public Mission GetMission(missionIndex index)
        {
            return _missions.Find(m => m.index == (int)index);
        }

        public void PushMissionProgress(missionIndex index, int num = 1)
        {
            Mission mission = GetMission(index);
            if (mission == null)
            {
                return;
            }
            // Progress is not capped at the condition; IsAchieved only checks it with >=.
            mission.progress += num;
            DbMgr.Instance().SetMission(mission.id, mission);
            EventMgr.Instance().Broadcast(EventDefines.UpdateMission);
        }

        public void SetMissionClaimed(int id)
        {
            // Expects the id of one of today's missions, since Find returns null otherwise.
            Mission mission = _missions.Find(m => m.id == id);
            mission.isClaimed = true;
            DbMgr.Instance().SetMission(id, mission);
        }
    }
}
