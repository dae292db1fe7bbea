/*
 * Two end-to-end dress-up tests. Each feeds a scripted list of tap, wait, swipe and dump commands
 * to the game through Play, then asserts on the printed text, mostly on the part read with
 * Play.After for one command. The first test starts from the lobby and is refused a gold item for
 * lack of gold. It then earns gold by winning level 1 and taking the extra reward, buys and wears
 * the head item, and sees it on the map. The second unlocks a weapon and a character by watching
 * videos, then runs the same save again to check both are still worn.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Dress-up (DressMain over the lobby).</summary>
    public class DressTests
    {
        /// <summary>
        /// Dress is the prefix of every dress-up screen path; Item is the path of the cloned list
        /// entries, to which the steps append a bracketed index.
        /// </summary>
        const string Dress = "DressMain/Canvas/", Item = Dress + "list/Viewport/Content/Panel(Clone)";

        [Fact]
        public void GoldItemNeedsGoldThenIsPaidAndWorn()
        {
            var steps = new System.Collections.Generic.List<string> {
                "tap PreviewUI/Canvas/btnDress", "wait 1", "dump PreviewUI",
                "tap " + Item + "[1]", "tap " + Dress + "btnWear", "dump Notify", "wait 2",
                "tap " + Dress + "btnDresses/btnNeck", "wait 1", "dump " + Dress + "list",
                "tap " + Dress + "btnClose", "wait 2" };
            // Between the two dress-up visits the steps win level 1, take the extra reward and go
            // home; the later gold dump expects 100, the price paid for the head item.
            steps.AddRange(Play.WinLevel1);
            steps.AddRange(new[] { "tap SummaryUI/Canvas/victory/extraReward", "wait 4" });
            steps.AddRange(Play.GoHome);
            steps.AddRange(new[] { "tap PreviewUI/Canvas/btnDress", "wait 1", "dump " + Dress + "gold", "tap " + Dress + "btnDresses/btnHead", "wait 1",
                "tap " + Item + "[1]", "tap " + Dress + "btnWear", "wait 0.5", "dump " + Dress + "gold/numGold", "wait 2",
                "dump DressMain/Canvas", "tap " + Dress + "btnWear", "wait 1", "dump " + Dress + "btnWearing",
                "tap " + Dress + "btnClose", "wait 2", "dump Map(Clone)" });
            var o = Play.FromLobby(steps.ToArray());
            // While dressing, the lobby's PreviewUI must be gone.
            Assert.Contains("NOTFOUND PreviewUI", Play.After(o, "dump PreviewUI"));
            // Searched in the whole output, not in one command's part.
            Assert.Contains("express destroy", o);
            Assert.Contains("金币不足", Play.After(o, "dump Notify"));
            var necks = Play.After(o, "dump " + Dress + "list");
            // After switching to the neck tab the list must hold exactly three entries, and the
            // head item may not be among them.
            Assert.Equal(3, necks.Split('\n').Count(l => l.Contains("Panel(Clone)")));
            Assert.DoesNotContain("head1", necks);
            Assert.Contains("text=\"100\"", Play.After(o, "dump " + Dress + "gold"));
            // Half a second after paying, the counter may show neither the old 100 nor the final
            // 0, so it is still counting down; the canvas dump two seconds later expects 0.
            Assert.DoesNotMatch("text=\"(0|100)\"", Play.After(o, "dump " + Dress + "gold/numGold"));
            Assert.Contains("numGold text=\"0\"", Play.After(o, "dump DressMain/Canvas"));
            Assert.Contains("使用中", Play.After(o, "dump " + Dress + "btnWearing"));
            Assert.Contains("head1(Clone)", Play.After(o, "dump Map(Clone)"));
        }

        [Fact]
        public void VideoWeaponAndCharacterWornSurviveARestart()
        {
            var save = Play.NewSave();
            var steps = new System.Collections.Generic.List<string>(Play.ToLobby);
            steps.AddRange(new[] { "tap PreviewUI/Canvas/btnDress", "wait 1", "tap " + Dress + "btnDresses/btnWeapon", "wait 1",
                "tap " + Item + "[2]", "dump " + Dress + "btnWear", "tap " + Dress + "btnWear", "wait 1", "tap " + Dress + "btnWear", "wait 1",
                "tap " + Dress + "btnRole", "wait 1", "tap " + Item + "[2]", "tap " + Dress + "btnWear", "wait 1",
                "dump " + Dress + "btnWearing", "tap " + Dress + "btnClose", "wait 2", "dump PreviewUI/Canvas" });
            // The save from Play.NewSave is kept so that the second Run below starts from what
            // this run stored.
            var o = Play.Run(save, steps.ToArray());
            // Before it is unlocked, the wear button shows the video count; the two taps that
            // follow are the two wear presses, with a reward callback expected in the output.
            Assert.Contains("观看视频1次", Play.After(o, "dump " + Dress + "btnWear"));
            Assert.Contains("reward OnRewardVerify", o);
            Assert.Contains("使用中", Play.After(o, "dump " + Dress + "btnWearing"));
            Assert.Contains("btnDress", Play.After(o, "dump PreviewUI/Canvas"));
            // Only output after the btnClose tap is searched, so a banner shown earlier does not
            // satisfy this.
            Assert.Contains("banner OnAdShow", o.Substring(o.IndexOf("> tap " + Dress + "btnClose")));

            // A second run on the same save acts as a restart: after entering a level, the monkey
            // character and weapon2 must be on the map and the tool image must use tool2, without
            // choosing them again.
            o = Play.Run(save, "wait 7", "dump Map(Clone)", "tap PreviewUI/Canvas/bg", "wait 2", "dump MainUI/Canvas/toolImg");
            var map = Play.After(o, "dump Map(Clone)");
            Assert.Contains("Monkey screen=", map);
            Assert.Contains("weapon2(Clone)", map);
            Assert.Contains("sprite=tool2", Play.After(o, "dump MainUI/Canvas/toolImg"));
        }
    }
}
