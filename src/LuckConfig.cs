/*
 * Loads the Luck JSON list of num, type and rate entries, read by zero-based index.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TaltaNex
{
    public class LuckMain
    {
        public List<LuckSub> luck;
    }

    public class LuckSub
    {
        public int num;
        public int type;
        public float rate;
    }

    public static class LuckConfig
    {
        private static LuckMain _LuckConfig;

        public static void updateConfig(string jsonPath)
        {
            _LuckConfig = JsonConvert.DeserializeObject<LuckMain>(Resources.Load<TextAsset>(jsonPath + "Luck").text);
        }

        public static LuckSub GetItems(int index)
        {
            // This catches null entries only. An index out of range throws before the check.
            if (_LuckConfig.luck[index]==null)
            {
                return null;
            }

            return _LuckConfig.luck[index];
        }
    }
}
