/*
 * Plays level 1 through the running player and checks what it prints. Each test starts from a
 * fresh save in the lobby, then sends taps, swipes and waits, and reads back the text dumped for a
 * screen or a tile. Play.After cuts out only the lines printed for one dump command. Tiles are
 * named Cube[i] with i = row * 5 + column, as the cell comments below bear out.
 */
using Xunit;

namespace Tests
{
    /// <summary>Playing a level through the player (level 1: role at row -1, column 2; bomb at row 1, column 2).</summary>
    public class LevelTests
    {
        /// <summary>
        /// One step up the board: an upward swipe of 150, then a wait for the move to end.
        /// </summary>
        static readonly string[] Up = { "swipe 0 150", "wait 1" };

        [Fact]
        public void WalkingOntoTheBombLosesTheLevel()
        {
            // From row -1, column 2, two up steps end on row 1, column 2, which holds the bomb;
            // Cube[7] is that tile (1 * 5 + 2).
            var o = Play.FromLobby("tap PreviewUI/Canvas/bg", "wait 1", Up[0], Up[1], "swipe 0 150", "wait 0.8",
                "dump Cube[7]", "wait 1.6", "dump SummaryUI");
            Assert.Contains("Audio play boom", o);
            Assert.Contains("Vibrate", o);
            Assert.Contains("  Boom", Play.After(o, "dump Cube[7]"));
            var summary = Play.After(o, "dump SummaryUI");
            Assert.Contains("失败", summary);
            Assert.Contains("跳关", summary);
            Assert.DoesNotContain("胜利", summary);
        }

        [Fact]
        public void ReachingTheGoalWinsAndShowsLevelTwo()
        {
            // One step left to column 1, then six up steps from row -1 end on row 5, the cell the
            // victory check requires to be the goal.
            var o = Play.FromLobby("tap PreviewUI/Canvas/bg", "wait 1", "swipe -150 0", "wait 1",
                Up[0], Up[1], Up[0], Up[1], Up[0], Up[1], Up[0], Up[1], Up[0], Up[1], "swipe 0 150", "wait 2.5",
                "dump SummaryUI", "tap SummaryUI/Canvas/victory/reward", "wait 4", "dump MainUI", "dump");
            Assert.Contains("胜利", Play.After(o, "dump SummaryUI"));
            var main = Play.After(o, "dump MainUI");
            Assert.Contains("numGold text=\"50\"", main);
            Assert.Contains("levels text=\"2\"", main);
            Assert.Contains("lastLevel text=\"1\"", main);
            Assert.Contains("nextLevel text=\"3\"", main);
            Assert.Contains("numTool text=\"x2\"", main);
            var all = Play.After(o, "dump");
            Assert.Contains("level2", all);
            // Each tile prints one line starting with "Cube", so the dump taken after level 2
            // loads must name exactly 36 tiles.
            Assert.Equal(36, System.Text.RegularExpressions.Regex.Matches(all, "\nCube ").Count);
        }

        [Fact]
        public void NumbersCountTheBombsAroundEachCellItselfIncluded()
        {
            // After one step up the role stands on row 0, column 2: numbers on rows 0..1, columns 1..3.
            var o = Play.FromLobby("tap PreviewUI/Canvas/bg", "wait 1", Up[0], Up[1],
                "dump Cube[1]", "dump Cube[2]", "dump Cube[6]", "dump Cube[7]", "dump Cube[8]", "dump Cube[11]");
            // Cube[1] is row 0, column 1 (0 * 5 + 1), which counts the bomb at row 1, column 2.
            Assert.Contains("  1\n", Play.After(o, "dump Cube[1]"));
            Assert.DoesNotContain("num", Play.After(o, "dump Cube[2]"));   // the role's own tile
            Assert.Contains("  2\n", Play.After(o, "dump Cube[6]"));       // bombs at (1,2) and (2,0)
            Assert.Contains("  1\n", Play.After(o, "dump Cube[7]"));       // the bomb counts itself
            Assert.Contains("  1\n", Play.After(o, "dump Cube[8]"));       // the obstacle at (1,4) is no bomb
            Assert.DoesNotContain("num", Play.After(o, "dump Cube[11]"));  // row 2 is out of reach
        }
    }
}
