using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>Runs the game as a user does: the player on a save folder, typed commands, its output.</summary>
    public static class Play
    {
        /// <summary>A first start from the real-name check (an adult) to the lobby, with the help closed.</summary>
        public static readonly string[] ToLobby = {
            "wait 1", "type VerifyUI/Canvas/fill/inputFieldName 张三", "type VerifyUI/Canvas/fill/inputFieldId 110105199003071239",
            "tap VerifyUI/Canvas/fill/btnConfirm", "wait 4", "tap VerifyUI/Canvas/normal/btn", "wait 7", "tap HelpUI/Canvas/bg" };

        /// <summary>From the lobby: level 1 walked to the goal (left once, then up the safe column 1); SummaryUI shows victory.</summary>
        public static readonly string[] WinLevel1 = { "tap PreviewUI/Canvas/bg", "wait 2", "swipe -300 0", "wait 1",
            "swipe 0 300", "wait 1", "swipe 0 300", "wait 1", "swipe 0 300", "wait 1", "swipe 0 300", "wait 1",
            "swipe 0 300", "wait 1", "swipe 0 300", "wait 3" };

        /// <summary>In a level: pause, then home to the lobby.</summary>
        public static readonly string[] GoHome = { "tap MainUI/Canvas/btnPause", "wait 1", "tap SettingMain/Canvas/bg/btnGroup/btnHome", "wait 3" };

        /// <summary>A fresh save, then <see cref="ToLobby"/> and the commands.</summary>
        public static string FromLobby(params string[] commands)
        {
            var all = new System.Collections.Generic.List<string>(ToLobby);
            all.AddRange(commands);
            return Run(NewSave(), all.ToArray());
        }

        public static string NewSave()
        {
            var dir = Path.Combine(Path.GetTempPath(), "mw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Starts the player on <paramref name="save"/>, types the commands, returns all it printed.
        /// A printed game exception fails the test.</summary>
        public static string Run(string save, params string[] commands)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Game.exe");
            var psi = new ProcessStartInfo("mono", $"\"{exe}\" \"{save}\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            };
            using (var p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                var outp = p.StandardOutput.ReadToEndAsync();
                foreach (var c in commands) p.StandardInput.WriteLine(c);
                p.StandardInput.Close();
                Assert.True(p.WaitForExit(240000), "player did not end");
                var text = outp.Result + err.Result;
                Assert.DoesNotContain("EXCEPTION", text);
                return text;
            }
        }

        /// <summary>What the player printed for the first <paramref name="command"/> typed (up to the next command).</summary>
        public static string After(string output, string command)
        {
            int i = ("\n" + output).IndexOf("\n> " + command + "\n", StringComparison.Ordinal);
            Assert.True(i >= 0, "no output for " + command);
            int end = output.IndexOf("\n> ", i + command.Length, StringComparison.Ordinal);
            return end < 0 ? output.Substring(i) : output.Substring(i, end - i);
        }
    }
}
