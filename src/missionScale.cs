/*
 * Holds a static table of scale factors keyed "mission0" to "mission10". GetScale returns 0 for
 * any key not in the table.
 */
using System.Collections.Generic;

namespace TaltaNex
{
    public static class missionScale
    {
        public static Dictionary<string, float> scales = new Dictionary<string, float>();
        public static float GetScale(string key)
        {
            if (!scales.ContainsKey(key))
            {
                return 0;
            }
            return scales[key];
        }

        /// <summary>
        /// Uses Add, so calling this a second time throws on the duplicate keys. It must run once
        /// before GetScale can return the values set here.
        /// </summary>
        public static void InitScale()
        {
            scales.Add("mission0", 1);
            scales.Add("mission1", 1);
            scales.Add("mission2", 1);
            scales.Add("mission3", 1);
            scales.Add("mission4", 1);
            scales.Add("mission5", 1);
            scales.Add("mission6", 60);
            scales.Add("mission7", 1);
            scales.Add("mission8", 1);
            scales.Add("mission9", 1);
            scales.Add("mission10", 1);
        }
    }
}
