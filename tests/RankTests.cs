/*
 * Opens the ranking from the lobby through Play and checks the shown rows against the player's own
 * rank and level count. Rows parses each ItemRank block of a dump into a Row keyed by item index.
 * Text reads single header fields, and Around holds every visible row to the ordering rule. The
 * tests check the first eight items, and also items 92 to 99 after a long scroll.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>The ranking, through the player.</summary>
    public class RankTests
    {
        /// <summary>
        /// The ID the player's own row carries. Around expects it on exactly the player's row.
        /// </summary>
        const string Me = "10000100";

        class Row { public string Bg, Medal, Rank, Country, Id, Name; public int Levels; }

        // The list rows a dump shows, by the row index the item is named after.
        static Dictionary<int, Row> Rows(string dump)
        {
            var rows = new Dictionary<int, Row>();
            // The optional rankImg group leaves Medal as an empty string when a row has none. A
            // row whose lines differ in order or indent is skipped without failing.
            foreach (Match m in Regex.Matches(dump, @"item(\d+) \[VirtualListItem,ItemRank\]\n\s+bg sprite=(\S+) \[Image\]\n\s+rank text=""(\d+)"" \[Text\]\n(?:\s+rankImg sprite=(\S+) \[Image\]\n)?\s+country sprite=([^\[]*) \[Image\]\n\s+ID text=""(\d+)"" \[Text\]\n\s+itemName text=""([^""]*)"" \[Text\]\n\s+levels text=""(\d+)"""))
                rows[int.Parse(m.Groups[1].Value)] = new Row { Bg = m.Groups[2].Value, Rank = m.Groups[3].Value, Medal = m.Groups[4].Value,
                    Country = m.Groups[5].Value, Id = m.Groups[6].Value, Name = m.Groups[7].Value, Levels = int.Parse(m.Groups[8].Value) };
            return rows;
        }

        /// <summary>
        /// Takes the first node indented two to four spaces, and the value stops at a quote or a
        /// bracket and is trimmed. For example, country sprite=flag (218) [Image] gives flag (218).
        /// </summary>
        static string Text(string dump, string name) => Regex.Match(dump, @"\n {2,4}" + name + @" (?:text|sprite)=""?([^""\[]*)").Groups[1].Value.Trim();

        // Every shown row is bound to its own rank; the player (rank r, levels lv) stands after the
        // rows with as many levels or more and before those with fewer, on its own background.
        static void Around(Dictionary<int, Row> rows, int r, int lv, string name)
        {
            foreach (var kv in rows)
            {
                // Item k must show rank k+1, so rank 1 is item0.
                Assert.Equal((kv.Key + 1).ToString(), kv.Value.Rank);
                Assert.StartsWith("flag (", kv.Value.Country);
                // Only items 0 to 2 carry a medal sprite, named rank1 to rank3; all other rows
                // must have none.
                Assert.Equal(kv.Key < 3 ? "rank" + (kv.Key + 1) : "", kv.Value.Medal);
                // r is 1-based, so the player is item r-1.
                bool me = kv.Key == r - 1;
                Assert.Equal(me, kv.Value.Id == Me);
                Assert.Equal(me ? "sl_hdk2" : "sl_hdk1", kv.Value.Bg);
                if (me) { Assert.Equal(name, kv.Value.Name); Assert.Equal(lv, kv.Value.Levels); }
                else Assert.True(kv.Key < r - 1 ? kv.Value.Levels >= lv : kv.Value.Levels < lv);
            }
        }

        [Fact]
        public void ListShowsTheBestHundredThroughThePlayer()
        {
            var o = Play.FromLobby("tap PreviewUI/Canvas/btnRank", "wait 1", "dump RankUI/Canvas",
                "scroll RankUI/Canvas/list 100000", "dump RankUI/Canvas/list", "tap RankUI/Canvas/bgClick", "wait 1", "dump RankUI");
            var first = Play.After(o, "dump RankUI/Canvas");
            Assert.Equal(Me, Text(first, "id"));
            Assert.Equal("扫雷达人", Text(first, "myName"));
            Assert.Equal("flag (218)", Text(first, "country"));
            Assert.Equal("1", Text(first, "levels"));
            int r = int.Parse(Text(first, "rank"));
            var top = Rows(first);
            // The virtual list builds exactly eight items for the first screen, numbered 0 to 7.
            Assert.Equal(Enumerable.Range(0, 8), top.Keys.OrderBy(k => k));
            Assert.Equal(8, Regex.Matches(first, @"\[VirtualListItem,ItemRank\]").Count);
            for (int k = 1; k < 8; k++) Assert.True(top[k - 1].Levels >= top[k].Levels);
            Around(top, r, 1, "扫雷达人");

            var end = Rows(Play.After(o, "dump RankUI/Canvas/list"));
            // Scrolling by 100000 reaches the bottom, where the built items are 92 to 99.
            Assert.Equal(Enumerable.Range(92, 8), end.Keys.OrderBy(k => k));
            Around(end, r, 1, "扫雷达人");
            // Tapping bgClick closes the ranking, so the dump reports NOTFOUND.
            Assert.Contains("NOTFOUND RankUI", Play.After(o, "dump RankUI"));
        }

        [Fact]
        public void PlayerRankFollowsTheLevelWon()
        {
            var cmds = new List<string> { "tap PreviewUI/Canvas/btnRank", "wait 1", "dump RankUI/Canvas", "tap RankUI/Canvas/bgClick",
                "wait 1" };
            cmds.AddRange(Play.WinLevel1);
            cmds.AddRange(new[] { "tap SummaryUI/Canvas/victory/reward", "wait 3" });
            cmds.AddRange(Play.GoHome);
            cmds.AddRange(new[] { "tap PreviewUI/Canvas/btnRank", "wait 1",
                "scroll RankUI/Canvas/list 100000", "dump RankUI" });
            var o = Play.FromLobby(cmds.ToArray());
            // The rank before winning is read from the first dump of the ranking header.
            int before = int.Parse(Text(Play.After(o, "dump RankUI/Canvas"), "rank"));
            var after = Play.After(o, "dump RankUI");
            Assert.Equal("2", Text(after, "levels"));
            int r = int.Parse(Text(after, "rank"));
            // One more level can only keep or improve the place, so the rank number cannot grow.
            Assert.True(r <= before);
            var rows = Rows(after);
            Assert.Equal(Enumerable.Range(92, 8), rows.Keys.OrderBy(k => k));
            Around(rows, r, 2, "扫雷达人");
        }
    }
}
