/*
 * Scripts the first start through the real-name form, loading and lobby with Play, checking what
 * each screen dumps. It then starts again on the same save to see what is skipped. Verify builds
 * the shared form-filling prefix. The minor test branches on TimeMgr.IsTeenagerTime, so its
 * outcome depends on the clock.
 */
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using TaltaNex;
using Xunit;

namespace Tests
{
    /// <summary>The real-name check, the loading, the lobby and help.</summary>
    public class StartTests
    {
        const string Adult = "110105199003071239", Minor = "110105201503071235";

        /// <summary>
        /// Ends with a VerifyUI dump four seconds after confirm, so tests read the result panel
        /// from that first dump.
        /// </summary>
        static string[] Verify(string name, string id) => new[] {
            "wait 1", "type VerifyUI/Canvas/fill/inputFieldName " + name, "type VerifyUI/Canvas/fill/inputFieldId " + id,
            "tap VerifyUI/Canvas/fill/btnConfirm", "wait 4", "dump VerifyUI" };

        [Fact]
        public void AdultPassesToLobbyWithHelpAndLaterStartsSkipTheCheck()
        {
            var save = Play.NewSave();
            var steps = new System.Collections.Generic.List<string>(Verify("张三", Adult));
            steps.AddRange(new[] { "tap VerifyUI/Canvas/normal/btn", "wait 0.5", "dump LoadUI", "wait 1", "dump LoadUI/Canvas", "wait 5.5",
                "dump", "tap HelpUI/Canvas/bg", "dump HelpUI",
                "tap PreviewUI/Canvas/btnHelp", "dump HelpUI/Canvas" });
            var o = Play.Run(save, steps.ToArray());
            Assert.Contains("认证成功", Play.After(o, "dump VerifyUI"));
            // The loading bar drains from full, its marker on it.
            double Fill(string dump)
            {
                // The backreference ties the indent, so _nodeEff must be the line right under
                // _progress and two spaces deeper.
                var m = Regex.Match(dump, @"(?m)^( *)_progress fill=([\d.]+) \[Image\]\n\1  _nodeEff$");
                Assert.True(m.Success, dump);
                return double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
            }
            // The fill half a second after the tap must exceed the fill one and a half seconds
            // after it.
            Assert.True(Fill(Play.After(o, "dump LoadUI")) > Fill(Play.After(o, "dump LoadUI/Canvas")));
            // After matches the whole command line, so this picks the bare dump and not dump
            // LoadUI or dump HelpUI.
            var lobby = Play.After(o, "dump");
            Assert.Contains("PreviewUI", lobby);
            Assert.Contains("Dog screen=", lobby);
            Assert.DoesNotContain("LoadUI", lobby);
            Assert.Contains("HelpUI", lobby);
            Assert.Contains("Audio play bgm", o);
            Assert.Contains("banner OnAdShow", o);
            Assert.Contains("Audio play press", o);
            // Tapping the help background closes it, and the lobby's help button opens it again.
            Assert.Contains("NOTFOUND HelpUI", Play.After(o, "dump HelpUI"));
            Assert.Contains("Canvas", Play.After(o, "dump HelpUI/Canvas"));

            // A later start on the same save goes straight to the lobby, with no form and no help.
            o = Play.Run(save, "wait 7", "dump");
            var again = Play.After(o, "dump");
            Assert.DoesNotContain("VerifyUI", again);
            Assert.Contains("PreviewUI", again);
            Assert.DoesNotContain("HelpUI", again);
        }

        [Theory]
        [InlineData("张三", "110105199003071230")]   // checksum wrong
        [InlineData("Tom", Adult)]                   // name not in Chinese
        public void WrongInfoBringsTheFormBack(string name, string id)
        {
            var steps = new System.Collections.Generic.List<string>(Verify(name, id));
            steps.AddRange(new[] { "tap VerifyUI/Canvas/wrongInfo/btn", "dump VerifyUI/Canvas" });
            var o = Play.Run(Play.NewSave(), steps.ToArray());
            // Confirming wrong info shows the wrongInfo panel, and its button brings back the form
            // with btnConfirm.
            Assert.Contains("wrongInfo", Play.After(o, "dump VerifyUI"));
            var back = Play.After(o, "dump VerifyUI/Canvas");
            Assert.Contains("btnConfirm", back);
            Assert.DoesNotContain("wrongInfo", back);
        }

        [Fact]
        public void MinorIsHeldToTheAllowedHours()
        {
            var save = Play.NewSave();
            var steps = new System.Collections.Generic.List<string>(Verify("张三", Minor));
            steps.AddRange(new[] { "tap VerifyUI/Canvas/ageLow/btn", "wait 7", "dump" });
            var o = Play.Run(save, steps.ToArray());
            Assert.Contains("ageLow", Play.After(o, "dump VerifyUI"));
            // Whether a minor reaches the lobby or the game quits depends on the hour when the
            // test runs.
            if (TimeMgr.IsTeenagerTime()) Assert.Contains("PreviewUI", o);
            else Assert.Contains("Application.Quit", o);

            // On restart the minor sees the ageLow result again instead of the form.
            o = Play.Run(save, "wait 1", "dump VerifyUI");
            var again = Play.After(o, "dump VerifyUI");
            Assert.Contains("ageLow", again);
            Assert.DoesNotContain("btnConfirm", again);
        }
    }
}
