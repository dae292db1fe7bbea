/*
 * Picks a Japanese name at random from a fixed list of thirty, which the static constructor fills
 * before first use.
 */
using System.Collections.Generic;

namespace TaltaNex{
    /// <summary>
    /// 随机日文名，和English.GetName一样从列表里等概率取一个。
    /// </summary>
    public static class Japan
    {
        static private List<string> names;

        public static string GetName()
        {
            // The upper bound is exclusive, giving indices 0 to 29.
            return names[UnityEngine.Random.Range(0, names.Count)];
        }

        static Japan()
        {
                names = new List<string>(){
                    "さくら","ひなた","ゆい","あおい","はると","そうた","ゆうと","れん","みお","りこ",
                    "陽翔","蓮","湊","大和","結衣","陽菜","葵","凛","美咲","翔太",
                    "健太","拓海","優奈","彩花","大輔","直樹","真央","千尋","悠真","花子"
                };
        }
    }
}
