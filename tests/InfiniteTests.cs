/*
 * Tests of the infinite challenge. The first drives the engine objects directly; the others play
 * command scripts through Play and parse the dumps. The board test generates the block map, checks
 * its size and the three bombs per row, checks that open tiles connect row 0 to row 29, and checks
 * that Restart gives a different layout. Tiles turns a board dump into a map from "row,col" to
 * what each tile shows, and both the continue test and the winning walk rest on it. The winning
 * walk builds up a picture of the board from the bomb hint and plans each step by breadth-first
 * search.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TaltaNex;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The infinite challenge.</summary>
    [Collection("engine")]
    public class InfiniteTests
    {
        [Fact]
        public void TheBoardHasThreeBombsARowAndAWayToTheLastRow()
        {
            // The address manager and the map are created only when no instance exists yet, so
            // this test also runs after another one in the engine collection has made them; xUnit
            // runs tests of one collection one at a time.
            if (AddrMgr.Instance == null) new GameObject("GameStart").AddComponent<AddrMgr>();
            if (MapNode.instance == null) Object.Instantiate(ResMgr.Instance().GetPrefabLoadRes("Map"));
            var inf = InfiniteChanllenge.Instance();
            // The map is generated once; the second pass of the loop uses Restart, and the finally
            // block clears it even when an assertion fails.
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
                            // Each block must sit four parents below the map's BlocksNode.
                            Assert.Same(MapNode.instance.BlocksNode, b.transform.parent.parent.parent.parent);
                            if (b.GetData().type != EnumBlockType.bomb) open.Add((r, c));
                        }
                        // Twenty tiles of which seventeen are open means exactly three bombs in
                        // every row.
                        Assert.Equal(17, open.Count(p => p.Item1 == r));
                    }
                    // Breadth-first search over open tiles, one row or column per move, seeded
                    // with every open tile of row 0; the board passes when the search reaches row
                    // 29.
                    var seen = new HashSet<(int, int)>(open.Where(p => p.Item1 == 0));
                    var todo = new Queue<(int, int)>(seen);
                    while (todo.Count > 0)
                    {
                        var (r, c) = todo.Dequeue();
                        foreach (var q in new[] { (r + 1, c), (r - 1, c), (r, c + 1), (r, c - 1) })
                            if (open.Contains(q) && seen.Add(q)) todo.Enqueue(q);
                    }
                    Assert.Contains(seen, p => p.Item1 == 29);
                    // The sorted list of open tiles is the board's signature; after Restart it
                    // must differ from the first board's.
                    if (n == 1) Assert.NotEqual(first, string.Join(" ", open.OrderBy(p => p)));
                    first = string.Join(" ", open.OrderBy(p => p));
                }
            }
            finally
            {
                inf.ClearBlockMap();
            }
        }

        // Tile "r,c" -> its number, plus "x" on the death mark and "b" where the hint shows a bomb.
        static Dictionary<string, string> Tiles(string dump)
        {
            var t = new Dictionary<string, string>();
            string row = "", key = null;
            foreach (var line in dump.Split('\n'))
            {
                // A row line starts a new row and closes the current tile. A col line opens tile
                // "row,col" with an empty value, and the lines after it add a single digit, an x
                // or a b. Example: row3, col7 and then a line "2 screen…" give t["3,7"] = "2"; a
                // following bomb line makes it "2b".
                var m = Regex.Match(line, @"^\s*(row|col)(\d+) screen");
                if (m.Success && m.Groups[1].Value == "row") { row = m.Groups[2].Value; key = null; }
                else if (m.Success) t[key = row + "," + m.Groups[2].Value] = "";
                else if (key != null && (m = Regex.Match(line, @"^\s*(\d) screen")).Success) t[key] += m.Groups[1].Value;
                else if (key != null && line.Trim().StartsWith("death")) t[key] += "x";
                else if (key != null && line.Trim().StartsWith("bomb")) t[key] += "b";
            }
            return t;
        }

        [Fact]
        public void DeathThenContinueKeepsTheWalkedNumbersAndStartsAgain()
        {
            // Row 0 holds three bombs: walking all of it meets one.
            var cmds = new List<string> { "tap PreviewUI/Canvas/btnInfinite", "wait 2", "dump MainUI/Canvas", "dump Map/BlocksNode",
                "dump Map/PlayersNode", "swipe 0 300", "wait 1" };
            // From col 10, nine swipes right reach col 19 and the other nineteen go left to col 0,
            // so the whole of row 0 is walked and one of its three bombs is met.
            for (int i = 0; i < 28; i++) cmds.AddRange(new[] { i < 9 ? "swipe 300 0" : "swipe -300 0", "wait 1" });
            cmds.AddRange(new[] { "wait 2", "dump SummaryUI/Canvas/defeat", "dump Map/BlocksNode/Infinite/node",
                "tap SummaryUI/Canvas/defeat/jump", "wait 1", "dump SummaryUI", "dump Map/BlocksNode/Infinite", "dump Map(Clone)/PlayersNode",
                "tap MainUI/Canvas/btnPause", "wait 1", "tap SettingMain/Canvas/bg/btnGroup/btnHome", "wait 2", "dump Map(Clone)/BlocksNode",
                "tap PreviewUI/Canvas/btnMission", "wait 1", "dump MissionUI" });
            var o = Play.FromLobby(cmds.ToArray());

            Assert.DoesNotContain("levels", Play.After(o, "dump MainUI/Canvas"));
            var board = Play.After(o, "dump Map/BlocksNode");
            Assert.DoesNotContain("level1", board);
            // 600 blocks is the full 30 by 20 board.
            Assert.Equal(600, Regex.Matches(board, @"col\d+ screen=\S+ \[Block,BoxCollider\]").Count);
            Assert.Contains("text=\"继续\"", Play.After(o, "dump SummaryUI/Canvas/defeat"));

            var before = Tiles(Play.After(o, "dump Map/BlocksNode/Infinite/node"));
            var after = Tiles(Play.After(o, "dump Map/BlocksNode/Infinite"));
            Assert.Contains("NOTFOUND SummaryUI", Play.After(o, "dump SummaryUI"));
            // Exactly one tile carries the death mark, and it must lie on row 0.
            var dead = after.Where(t => t.Value.Contains("x")).Select(t => t.Key).Single();
            Assert.StartsWith("0,", dead);
            int d = int.Parse(dead.Substring(2));
            // Tiles counted as walked before dying. A death at d = 14 gives cols 10 to 14 of row
            // 0; a death at d = 3 gives cols 3 to 19.
            var walked = Enumerable.Range(0, 20).Where(c => d >= 10 ? c >= 10 && c <= d : c >= d).Select(c => "0," + c);
            foreach (var t in after.Keys.Where(k => k != dead))
            {
                var rc = t.Split(',').Select(int.Parse).ToArray();
                // Walked tiles keep the number they showed before continuing; the rest, outside
                // rows 0 to 1 and cols 8 to 12, must show nothing.
                if (walked.Contains(t)) Assert.Equal(before[t], after[t]);
                else if (rc[0] > 1 || rc[1] < 8 || rc[1] > 12) Assert.Equal("", after[t]);   // not the start's 5x2
            }
            string Start(string dump) => Regex.Match(dump, @"PlayersNode screen=\S+").Value + Regex.Match(dump, @"Dog screen=\S+").Value;
            // After continuing, the players node and the dog are back at the screen positions they
            // had when the challenge opened.
            Assert.Equal(Start(Play.After(o, "dump Map/PlayersNode")), Start(Play.After(o, "dump Map(Clone)/PlayersNode")));

            Assert.Contains("level1", Play.After(o, "dump Map(Clone)/BlocksNode"));
            // The mission dump is split into items, and the one for play time is picked.
            var time = Regex.Split(Play.After(o, "dump MissionUI"), @"item\d ").Single(i => i.Contains("游戏时长"));
            Assert.Contains("progress text=\"0/", time);   // the challenge is no level play time
        }

        [Fact]
        public void HomeWhileTheCameraStillTurnsToTheChallengeFramesTheLobby()
        {
            // Home is pressed 0.2 seconds after entering the challenge. Three seconds later, the
            // dog must be framed at the same screen point it had in the lobby.
            var o = Play.FromLobby("dump Map/PlayersNode", "tap PreviewUI/Canvas/btnInfinite", "wait 0.2", "tap MainUI/Canvas/btnPause",
                "tap SettingMain/Canvas/bg/btnGroup/btnHome", "wait 3", "dump Map(Clone)/PlayersNode");
            var lobby = Regex.Match(Play.After(o, "dump Map/PlayersNode"), @"Dog screen=\S+").Value;
            // Guards against an empty match, which would make the Contains below pass on anything.
            Assert.NotEqual("", lobby);
            Assert.Contains(lobby, Play.After(o, "dump Map(Clone)/PlayersNode"));
        }

        [Fact]
        public void ARestartThenAWinFinishesTheChallenge()
        {
            // One session keeps the game running across the Do calls, starting from a save that
            // holds the finish-the-infinite-challenge mission.
            using (var s = new Play.Session(Play.SaveWithMission("完成无尽挑战1次")))
            {
                // Death on row 0 (it holds three bombs), then 重新开始: a new board.
                var cmds = new List<string> { "wait 8", "tap PreviewUI/Canvas/btnInfinite", "wait 2", "swipe 0 300", "wait 1" };
                for (int i = 0; i < 28; i++) cmds.AddRange(new[] { i < 9 ? "swipe 300 0" : "swipe -300 0", "wait 1" });
                cmds.AddRange(new[] { "wait 2", "tap SummaryUI/Canvas/defeat/restart", "wait 2" });
                // Dying on row 0 and then pressing restart gives the new board walked below.
                Assert.Contains("Audio play boom", s.Do(cmds.ToArray()));

                // Walk the new board with the bomb hint on, remembering what it shows in the 5x5 around the role;
                // each step goes toward the highest known safe tile next to the unknown (or on the last row).
                var bomb = new Dictionary<(int, int), bool>();
                // r = -1 is the start area below row 0, and c = 10 its column.
                int r = -1, c = 10;
                string[] look = { "tap MainUI/Canvas/btnShowBomb", "dump MainUI/Canvas/btnShowBomb", "dump Map/BlocksNode/Infinite" };
                var o = s.Do(look);
                for (int n = 0; n < 300 && r < 29; n++)
                {
                    while (!Play.After(o, "dump MainUI/Canvas/btnShowBomb").Contains("interactable=false")) o = s.Do(look);
                    Assert.DoesNotContain("boom", o);
                    var tiles = Tiles(Play.After(o, "dump Map/BlocksNode/Infinite"));
                    // Records, for every tile of the 5x5 around the role inside the board, whether
                    // the hint shows a bomb there.
                    for (int i = System.Math.Max(r - 2, 0); i <= System.Math.Min(r + 2, 29); i++)
                        for (int j = System.Math.Max(c - 2, 0); j <= System.Math.Min(c + 2, 19); j++)
                            if (i != r || j != c) bomb[(i, j)] = tiles[i + "," + j].Contains("b");
                    // Row -1 counts as safe so the search may step back into the start area; any
                    // other tile must be known and not a bomb.
                    bool Safe((int, int) p) => p.Item2 >= 0 && p.Item2 < 20 && (p.Item1 == -1 || bomb.TryGetValue(p, out var b) && !b);
                    // Breadth-first search from the role over safe tiles; from holds each tile's
                    // predecessor and dist its number of moves.
                    var from = new Dictionary<(int, int), (int, int)> { [(r, c)] = (r, c) };
                    var dist = new Dictionary<(int, int), int> { [(r, c)] = 0 };
                    var todo = new Queue<(int, int)>(new[] { (r, c) });
                    while (todo.Count > 0)
                    {
                        var p = todo.Dequeue();
                        foreach (var q in new[] { (p.Item1 + 1, p.Item2), (p.Item1 - 1, p.Item2), (p.Item1, p.Item2 + 1), (p.Item1, p.Item2 - 1) })
                            if (Safe(q) && !from.ContainsKey(q)) { from[q] = p; dist[q] = dist[p] + 1; todo.Enqueue(q); }
                    }
                    bool Unknown((int, int) p) => p.Item1 >= 0 && p.Item1 < 30 && p.Item2 >= 0 && p.Item2 < 20 && !bomb.ContainsKey(p);
                    // The goal is a reachable tile on row 29 or next to an unknown tile. Among
                    // these it takes the highest row, then the shortest distance, then the lowest
                    // column. For example, (5,3) at distance 4 beats (5,7) at distance 2 only if
                    // no row-6 tile qualifies, and (5,7) wins over (5,3) then.
                    var goal = from.Keys.Where(p => p.Item1 == 29 || Unknown((p.Item1 + 1, p.Item2)) || Unknown((p.Item1 - 1, p.Item2))
                            || Unknown((p.Item1, p.Item2 + 1)) || Unknown((p.Item1, p.Item2 - 1)))
                        .OrderByDescending(p => p.Item1).ThenBy(p => dist[p]).ThenBy(p => p.Item2).First();
                    while (from[goal] != (r, c)) goal = from[goal];
                    // One swipe of 300 per row or column; a positive vertical swipe moves up one
                    // row, as in the first swipe onto row 0.
                    var move = goal.Item1 != r ? "swipe 0 " + 300 * (goal.Item1 - r) : "swipe " + 300 * (goal.Item2 - c) + " 0";
                    (r, c) = goal;
                    o = s.Do(new[] { move, "wait 1" }.Concat(look).ToArray());
                }
                // The last row must be reached within 300 steps.
                Assert.Equal(29, r);

                // One more step up from row 29 wins. After the reward the game is back in the
                // lobby with 50 gold, and the mission can be claimed.
                var end = s.Do("swipe 0 300", "wait 3", "dump SummaryUI/Canvas/victory", "tap SummaryUI/Canvas/victory/reward", "wait 3",
                    "dump MainUI", "dump Map(Clone)/BlocksNode", "dump PreviewUI/Canvas/numGold", "tap PreviewUI/Canvas/btnMission", "wait 1",
                    "dump MissionUI", "tap MissionUI/Canvas/bg", "wait 1", "tap PreviewUI/Canvas/btnInfinite", "dump Notify");
                Assert.Contains("reward", Play.After(end, "dump SummaryUI/Canvas/victory"));
                Assert.Contains("NOTFOUND MainUI", Play.After(end, "dump MainUI"));
                Assert.Contains("level1", Play.After(end, "dump Map(Clone)/BlocksNode"));
                Assert.Contains("numGold text=\"50\"", Play.After(end, "dump PreviewUI/Canvas/numGold"));
                var done = Regex.Split(Play.After(end, "dump MissionUI"), @"item\d ").Single(i => i.Contains("完成无尽挑战1次"));
                Assert.Contains("btnClaim", done);
                // Entering the challenge again is refused with the notice that today's challenge
                // is done.
                Assert.Contains("已完成今日挑战", Play.After(end, "dump Notify"));
            }
        }
    }
}
