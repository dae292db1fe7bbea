/*
 * Level-1 tests of the flag tool and the bomb hint. Each is built by Level, which puts StepUp
 * ahead of its commands and runs them from the lobby. Flags are placed by dragging the tool image
 * to the screen point of a tile. The tests then read the tool count, the flags in a dump and
 * whether stepping onto the bomb makes a boom. The hint test checks that bombs show for about ten
 * seconds behind a single ad.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>In a level, the flag tool and the bomb hint (level 1: bomb at row 1 col 2).</summary>
    public class FlagHintTests
    {
        // Into level 1 and one step up: the role stands on row 0 col 2, the bomb lies just ahead.
        static readonly string[] StepUp = { "tap PreviewUI/Canvas/bg", "wait 2", "swipe 0 300", "wait 1" };
        // Screen points of row 1 (cols 1, 2, 3) and of row 3 col 2 once the role stands on row 0.
        const string Left = "266 1057", Bomb = "540 1057", Right = "814 1057", Far = "540 1353";

        static string Level(params string[] commands)
        {
            var all = new System.Collections.Generic.List<string>(StepUp);
            all.AddRange(commands);
            return Play.FromLobby(all.ToArray());
        }

        /// <summary>
        /// Counts lines that are exactly two spaces and flag, so only entries at that indent are
        /// counted, not longer names that contain the word.
        /// </summary>
        static int Flags(string dump) => Regex.Matches(dump, @"^  flag$", RegexOptions.Multiline).Count;

        [Fact]
        public void FlagPutByADragCountsDownAndSavesTheRoleOnTheBomb()
        {
            var o = Level("drag MainUI/Canvas/toolImg " + Bomb, "dump MainUI", "swipe 0 300", "wait 3", "dump");
            // x?1 accepts the count with or without a leading x.
            Assert.Matches("numTool text=\"x?1\"", Play.After(o, "dump MainUI"));
            var after = Play.After(o, "dump");
            Assert.Equal(1, Flags(after));
            // Stepping onto the flagged bomb leaves the dog idle at the screen centre, with no
            // explosion and no summary screen.
            Assert.Contains("Dog screen=(540,960) anim=idle", after);
            Assert.DoesNotContain("Audio play boom", o);
            Assert.DoesNotContain("SummaryUI", after);
        }

        [Fact]
        public void DropOffTheMarksOrDragWithNoToolsFlagsNothing()
        {
            var o = Level("drag MainUI/Canvas/toolImg " + Far, "dump MainUI",
                "drag MainUI/Canvas/toolImg " + Left, "drag MainUI/Canvas/toolImg " + Right, "dump MainUI/Canvas",
                "drag MainUI/Canvas/toolImg " + Bomb, "dump", "swipe 0 300", "wait 3", "dump MainUI/Canvas/numTool");
            // The drop on row 3 (Far) uses no tool, so the count stays 2. The drops on cols 1 and
            // 3 of row 1 then use both, and the last drag onto the bomb finds none. That leaves
            // two flags, and stepping up explodes.
            Assert.Matches("numTool text=\"x?2\"", Play.After(o, "dump MainUI"));
            Assert.Matches("numTool text=\"x?0\"", Play.After(o, "dump MainUI/Canvas"));
            var noTools = Play.After(o, "dump");
            Assert.Equal(2, Flags(noTools));
            Assert.Matches("numTool text=\"x?0\"", noTools);
            Assert.Contains("Audio play boom", o);
        }

        [Fact]
        public void HintShowsTheBombsForTenSecondsThenHidesThem()
        {
            var o = Level("tap MainUI/Canvas/btnShowBomb", "wait 1", "dump",
                "tap MainUI/Canvas/btnShowBomb", "wait 9.5", "dump MainUI", "dump");
            // The second tap, made while the hint is still on, must not show another ad.
            Assert.Single(Regex.Matches(o, "reward OnAdShow"));
            var during = Play.After(o, "dump");
            Assert.Single(Regex.Matches(during, @"^  bomb$", RegexOptions.Multiline));
            Assert.Contains("btnShowBomb interactable=false", during);
            // One second into the hint the timer shows 9. After the further 9.5 seconds (10.5 in
            // all), the button and the timer text are reset and no bomb line remains in the last
            // plain dump.
            Assert.Contains("time text=\"9\"", during);
            var end = o.Substring(o.LastIndexOf("> dump MainUI"));
            Assert.Contains("btnShowBomb [", end);
            Assert.Contains("time [Text(off)]", end);
            Assert.DoesNotContain("\n  bomb\n", o.Substring(o.LastIndexOf("> dump\n")));
        }
    }
}
