/*
 * Drives the game through Play with command scripts and checks the roulette, the daily mission
 * list and the per-day counters. It reads both the printed dumps and the save's prefs.json. Tests
 * that inspect the save afterwards create it with Play.NewSave and pass it to Play.Run; the others
 * start from Play.FromLobby. Play.After cuts out the text printed for the first command that
 * exactly matches, so each dumped path is looked up by the command text that produced it.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The daily login, the daily missions and the lucky wheel.</summary>
    public class MissionWheelTests
    {
        const string Missions = "tap PreviewUI/Canvas/btnMission";

        /// <summary>
        /// Re-reads the file on every call, so it only sees what the game wrote during an earlier
        /// Run.
        /// </summary>
        static JObject Prefs(string save) => JObject.Parse(File.ReadAllText(Path.Combine(save, "prefs.json")));

        static void Days(string save, int accumulateDay, int drawTimes)
        {
            var p = Prefs(save);
            Assert.Equal(accumulateDay, (int)p["ints"]["accumulateDay"]);
            Assert.Equal(drawTimes, (int)p["ints"]["drawTimes"]);
        }

        /// <summary>
        /// Counts literal occurrences: Escape stops brackets such as [ItemRoulette] from being read
        /// as a character class.
        /// </summary>
        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void ASpinPaysItsSlot()
        {
            var save = Play.NewSave();
            var o = Play.Run(save, Play.ToLobby.Concat(new[] { "tap PreviewUI/Canvas/btnRoulette", "wait 1", "dump Roulette",
                "tap Roulette/Canvas/btnStart", "wait 2", "dump Roulette/Canvas/plane", "wait 4", "dump Rewards", "tap Rewards/Canvas/bg",
                "tap Roulette/Canvas/bg", "wait 2", "dump PreviewUI/Canvas/numGold" }).ToArray());
            var wheel = Play.After(o, "dump Roulette");
            Assert.Equal(10, Count(wheel, "[ItemRoulette]"));
            Assert.Matches("hub mesh=\\d+/\\d+ \\[ImgCircle\\]", wheel);
            Assert.Matches("pointer mesh=\\d+/\\d+ \\[ImgTriangle\\]", wheel);
            // Four or more digits after the minus are required, so a reading of -359 fails and
            // -1800 passes.
            Assert.Matches(@"(?m)^plane rot=\(0,0,-\d{4,}", Play.After(o, "dump Roulette/Canvas/plane"));   // whole turns, not the shortest way
            var prize = Play.After(o, "dump Rewards");
            // The amount comes from the reward screen's x-prefixed count; for example, num
            // text="x30" gives 30. If there is no match, Parse throws on the empty group.
            int num = int.Parse(Regex.Match(prize, "num text=\"x(\\d+)\"").Groups[1].Value);
            var prefs = Prefs(save);
            // Whichever sprite the spin landed on picks the branch. Gold is checked against the
            // lobby counter, and fragments against the stored fragment1 count.
            if (prize.Contains("sprite=dil_jb 1"))
                Assert.Contains("numGold text=\"" + num + "\"", Play.After(o, "dump PreviewUI/Canvas/numGold"));
            else
            {
                Assert.Contains("sprite=dl_sp", prize);
                Assert.Equal(num, (int)prefs["ints"]["fragment1"]);
            }
            // One spin on a fresh save leaves 2. A new day without spinning leaves 3, as
            // TheDailyStepRunsOnceADay shows.
            Assert.Equal(2, (int)prefs["ints"]["drawTimes"]);
        }

        [Fact]
        public void ThreeSpinsThenNoneLeft()
        {
            // One full spin: start, wait out the turn, close the reward screen, then let the wheel
            // settle.
            var spin = new[] { "tap Roulette/Canvas/btnStart", "wait 6", "tap Rewards/Canvas/bg", "wait 0.5" };
            var o = Play.FromLobby(new[] { "tap PreviewUI/Canvas/btnRoulette", "wait 1" }.Concat(spin).Concat(spin).Concat(spin)
                .Concat(new[] { "dump Roulette/Canvas", "tap Roulette/Canvas/btnStartGray", "dump Notify" }).ToArray());
            // Three spins produce only two rewarded-ad shows. The next line shows that the first
            // spin is not one of them, because After returns only the text of the first typed
            // btnStart.
            Assert.Equal(2, Count(o, "reward OnAdShow"));
            Assert.DoesNotContain("reward OnAdShow", Play.After(o, "tap Roulette/Canvas/btnStart"));
            // After the third spin the grey start button is shown, and tapping it raises the
            // notice checked below.
            Assert.Contains("btnStartGray", Play.After(o, "dump Roulette/Canvas"));
            Assert.Contains("无转动次数", Play.After(o, "dump Notify"));
        }

        [Fact]
        public void PassingALevelLetsItsMissionBeClaimed()
        {
            // SaveWithMission keeps moving to new days until this mission is drawn, so item0 of
            // the list may hold it.
            var save = Play.SaveWithMission("通过关卡1次");
            var win = new[] { "wait 8" }.Concat(Play.WinLevel1).Concat(new[] { "tap SummaryUI/Canvas/victory/reward", "wait 3" })
                .Concat(Play.GoHome).Concat(new[] { Missions, "wait 1", "dump MissionUI",
                "tap MissionUI/Canvas/list/Viewport/Content/item0/btnClaim", "wait 0.5", "dump TopUI", "wait 2",
                "dump MissionUI/Canvas", "dump PreviewUI/Canvas/numGold" });
            var o = Play.Run(save, win.ToArray());
            // The text before "item1 " is row item0, which is the row whose claim button is
            // tapped.
            var first = Regex.Split(Play.After(o, "dump MissionUI"), "item1 ")[0];
            Assert.Contains("通过关卡1次", first);
            Assert.Contains("btnClaim", first);
            int reward = int.Parse(Regex.Match(first, "numReward text=\"x(\\d+)\"").Groups[1].Value);
            Assert.Contains("Gold sprite=", Play.After(o, "dump TopUI"));
            // After claiming, the mission is found after "item4 ", the last of the five rows, so a
            // claimed mission is listed last.
            var last = Regex.Split(Play.After(o, "dump MissionUI/Canvas"), "item4 ")[1];
            Assert.Contains("通过关卡1次", last);
            Assert.Contains("claimed [Image]", last);
            // Lobby gold must be 50 plus the claimed reward; for example, a reward of x20 expects
            // 70.
            Assert.Contains("numGold text=\"" + (50 + reward) + "\"", Play.After(o, "dump PreviewUI/Canvas/numGold"));
        }

        [Fact]
        public void TheDailyStepRunsOnceADay()
        {
            var save = Play.NewSave();
            var o = Play.Run(save, Play.ToLobby.Concat(new[] { Missions, "dump MissionUI", "tap MissionUI/Canvas/bg",
                "tap PreviewUI/Canvas/btnRoulette", "tap Roulette/Canvas/btnStart", "wait 6" }).ToArray());
            var missions = Play.After(o, "dump MissionUI");
            Assert.Equal(5, Count(missions, "[VirtualListItem,ItemMission]"));
            Assert.Contains("游戏时长", missions);
            // First start: accumulateDay is 1, and the one spin leaves drawTimes at 2.
            Days(save, 1, 2);

            // A second start on the same day; wait 8 covers loading, since the form is already
            // done.
            o = Play.Run(save, "wait 8", Missions, "dump MissionUI");
            // Containing the whole earlier dump means every row is unchanged, and the counters
            // stay put.
            Assert.Contains(missions, Play.After(o, "dump MissionUI"));
            Days(save, 1, 2);

            // Each new day draws the fixed mission and four that the game counts.
            for (int day = 2; day < 5; day++)
            {
                // Moves lastLoginDay back one day. Each following start adds one to accumulateDay
                // and resets drawTimes to 3.
                Play.Yesterday(save);
                o = Play.Run(save, "wait 8", Missions, "dump MissionUI");
                Assert.Equal(5, Count(Play.After(o, "dump MissionUI"), "[VirtualListItem,ItemMission]"));
                Assert.Contains("游戏时长", Play.After(o, "dump MissionUI"));
                Days(save, day, 3);
            }
        }
    }
}
