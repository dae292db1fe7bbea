/*
 * Loads the Mission JSON list and gives access by zero-based index or as the whole list. Each
 * entry holds parallel num and condition lists, a reward type, text and an index.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TaltaNex
{
    public class MissionMain
    {
        public List<MissionSub> mission;
    }

    public class MissionSub
    {
        public List<int> num;
        public List<int> condition;
        public int rewardType;
        public string name;
        public string desc;
        public int index;

    }

    public static class MissionConfig
    {
        private static MissionMain _missionConfig;

        public static void updateConfig(string jsonPath)
        {
            _missionConfig = JsonConvert.DeserializeObject<MissionMain>(Resources.Load<TextAsset>(jsonPath + "Mission").text);
        }

        public static MissionSub GetItems(int index)
        {
            // Only a null entry returns null. An index out of range throws first.
            if (_missionConfig.mission[index] ==null)
            {
                return null;
            }

            return _missionConfig.mission[index];
        }
        
        /// <summary>
        /// Returns the stored list itself, so changes to it affect every later lookup.
        /// </summary>
        public static List<MissionSub> GetList()
        {
            return _missionConfig.mission;
        }
    }
}
