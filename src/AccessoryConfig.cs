/*
 * Loads the accessory JSON from Resources into a static table and serves entries by dress part.
 * updateConfig must run before GetItems or GetItem, because both read the static table without a
 * null check.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TaltaNex
{
    public class AccessoryMain
    {
        /// <summary>
        /// Keys are EnumDressPart member names, because lookups pass key.ToString().
        /// </summary>
        public Dictionary<string, List<AccessorySub>> dic;
    }

    public class AccessorySub
    {
        public string name;
        public int cost;
        public int type;
        public string toolBg;
    }

    public static class AccessoryConfig
    {
        private static AccessoryMain _accessoryConfig;

        public static void updateConfig(string jsonPath)
        {
            _accessoryConfig = JsonConvert.DeserializeObject<AccessoryMain>(Resources.Load<TextAsset>(jsonPath + "Accessories").text);
        }

        public static IList<AccessorySub> GetItems(EnumDressPart key)
        {
            if (!_accessoryConfig.dic.ContainsKey(key.ToString()))
            {
                return null;
            }

            return _accessoryConfig.dic[key.ToString()];
        }
        
        public static AccessorySub GetItem(EnumDressPart key,int id)
        {
            var items = GetItems(key);
            if (items == null)
            {
                return null;
            }

            // id is a zero-based index into the part's list. An id past the end throws instead of
            // returning null.
            return items[id];
        }
    }
}
