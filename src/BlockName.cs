/*
 * Loads the BlockName JSON list and looks up entries by one-based id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TaltaNex
{
    public class BlockNameMain
    {
        public List<BlockNameSub> list;
    }

    public class BlockNameSub
    {
        public int Id;
        public string name;
    }

    public static class BlockNameConfig
    {
        private static BlockNameMain _blockName;

        public static void updateConfig(string jsonPath)
        {
            _blockName = JsonConvert.DeserializeObject<BlockNameMain>(Resources.Load<TextAsset>(jsonPath + "BlockName").text);
        }

        public static BlockNameSub GetItems(int id)
        {
            // Ids of 0 or below return null. Id n reads list[n-1], so id 1 gives the first entry,
            // and an id above the count throws.
            if (id<=0)
            {
                return null;
            }

            return _blockName.list[id-1];
        }
    }
}
