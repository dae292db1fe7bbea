using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TaltaNex;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Issue 6: the infinite challenge.</summary>
    [Collection("engine")]
    public class InfiniteTests
    {
        [Fact]
        public void TheBoardHasThreeBombsARowAndAWayToTheLastRow()
        {
            if (AddrMgr.Instance == null) new GameObject("GameStart").AddComponent<AddrMgr>();
            if (MapNode.instance == null) Object.Instantiate(ResMgr.Instance().GetPrefabLoadRes("Map"));
            var inf = InfiniteChanllenge.Instance();
            inf.GenBlockMap();
            try
            {
                string first = null;
                for (int n = 0; n < 2; n++)
                {
                    if (n == 1) inf.Restart();
                    var map = inf.GetBlockMap();
                    Assert.Equal(30, map.Count);
                    var open = new HashSet<(int, int)>();
                    for (int r = 0; r < 30; r++)
                    {
                        Assert.Equal(20, map[r].Count);
                        for (int c = 0; c < 20; c++)
                        {
                            var b = map[r][c];
                            Assert.Same(MapNode.instance.BlocksNode, b.transform.parent.parent.parent.parent);
                            if (b.GetData().type != EnumBlockType.bomb) open.Add((r, c));
                        }
                        Assert.Equal(17, open.Count(p => p.Item1 == r));
                    }
                    var seen = new HashSet<(int, int)>(open.Where(p => p.Item1 == 0));
                    var todo = new Queue<(int, int)>(seen);
                    while (todo.Count > 0)
                    {
                        var (r, c) = todo.Dequeue();
                        foreach (var q in new[] { (r + 1, c), (r - 1, c), (r, c + 1), (r, c - 1) })
                            if (open.Contains(q) && seen.Add(q)) todo.Enqueue(q);
                    }
                    Assert.Contains(seen, p => p.Item1 == 29);
                    if (n == 1) Assert.NotEqual(first, string.Join(" ", open.OrderBy(p => p)));
                    first = string.Join(" ", open.OrderBy(p => p));
                }
            }
            finally
            {
                inf.ClearBlockMap();
            }
        }

        // Tile "r,c" -> its number, plus "x" on the death mark.
        static Dictionary<string, string> Tiles(string dump)
        {
            var t = new Dictionary<string, string>();
            string row = "", key = null;
            foreach (var line in dump.Split('\n'))
            {
                var m = Regex.Match(line, @"^\s*(row|col)(\d+) screen");
                if (m.Success && m.Groups[1].Value == "row") { row = m.Groups[2].Value; key = null; }
                else if (m.Success) t[key = row + "," + m.Groups[2].Value] = "";
                else if (key != null && (m = Regex.Match(line, @"^\s*(\d) screen")).Success) t[key] += m.Groups[1].Value;
                else if (key != null && line.Trim().StartsWith("death")) t[key] += "x";
            }
            return t;
        }

        [Fact]
        public void DeathThenContinueKeepsTheWalkedNumbersAndStartsAgain()
        {
            // Row 0 holds three bombs: walking all of it meets one.
            var cmds = new List<string> { "tap PreviewUI/Canvas/btnInfinite", "wait 2", "dump MainUI/Canvas", "dump Map/BlocksNode",
                "dump Map/PlayersNode", "swipe 0 300", "wait 1" };
            for (int i = 0; i < 28; i++) cmds.AddRange(new[] { i < 9 ? "swipe 300 0" : "swipe -300 0", "wait 1" });
            cmds.AddRange(new[] { "wait 2", "dump SummaryUI/Canvas/defeat", "dump Map/BlocksNode/Infinite/node",
                "tap SummaryUI/Canvas/defeat/jump", "wait 1", "dump SummaryUI", "dump Map/BlocksNode/Infinite", "dump Map(Clone)/PlayersNode",
                "tap MainUI/Canvas/btnPause", "wait 1", "tap SettingMain/Canvas/bg/btnGroup/btnHome", "wait 2", "dump Map(Clone)/BlocksNode",
                "tap PreviewUI/Canvas/btnMission", "wait 1", "dump MissionUI" });
            var o = Play.FromLobby(cmds.ToArray());

            Assert.DoesNotContain("levels", Play.After(o, "dump MainUI/Canvas"));
            var board = Play.After(o, "dump Map/BlocksNode");
            Assert.DoesNotContain("level1", board);
            Assert.Equal(600, Regex.Matches(board, @"col\d+ screen=\S+ \[Block,BoxCollider\]").Count);
            Assert.Contains("text=\"继续\"", Play.After(o, "dump SummaryUI/Canvas/defeat"));

            var before = Tiles(Play.After(o, "dump Map/BlocksNode/Infinite/node"));
            var after = Tiles(Play.After(o, "dump Map/BlocksNode/Infinite"));
            Assert.Contains("NOTFOUND SummaryUI", Play.After(o, "dump SummaryUI"));
            var dead = after.Where(t => t.Value.Contains("x")).Select(t => t.Key).Single();
            Assert.StartsWith("0,", dead);
            int d = int.Parse(dead.Substring(2));
            var walked = Enumerable.Range(0, 20).Where(c => d >= 10 ? c >= 10 && c <= d : c >= d).Select(c => "0," + c);
            foreach (var t in after.Keys.Where(k => k != dead))
            {
                var rc = t.Split(',').Select(int.Parse).ToArray();
                if (walked.Contains(t)) Assert.Equal(before[t], after[t]);
                else if (rc[0] > 1 || rc[1] < 8 || rc[1] > 12) Assert.Equal("", after[t]);   // not the start's 5x2
            }
            string Start(string dump) => Regex.Match(dump, @"PlayersNode screen=\S+").Value + Regex.Match(dump, @"Dog screen=\S+").Value;
            Assert.Equal(Start(Play.After(o, "dump Map/PlayersNode")), Start(Play.After(o, "dump Map(Clone)/PlayersNode")));

            Assert.Contains("level1", Play.After(o, "dump Map(Clone)/BlocksNode"));
            var time = Regex.Split(Play.After(o, "dump MissionUI"), @"item\d ").Single(i => i.Contains("游戏时长"));
            Assert.Contains("progress text=\"0/", time);   // the challenge is no level play time
        }
    }
}
