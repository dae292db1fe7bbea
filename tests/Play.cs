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

        /// <summary>A fresh save, past the real-name check, whose day's missions hold <paramref name="desc"/>: new days
        /// come (the game's daily step) until it is drawn.</summary>
        public static string SaveWithMission(string desc)
        {
            var save = NewSave();
            var all = new System.Collections.Generic.List<string>(ToLobby) { "tap PreviewUI/Canvas/btnMission", "dump MissionUI" };
            var day = Run(save, all.ToArray());
            for (int i = 0; i < 80 && !day.Contains(desc); i++)
            {
                Yesterday(save);
                day = Run(save, "wait 8", "tap PreviewUI/Canvas/btnMission", "dump MissionUI");
            }
            Assert.Contains(desc, day);
            return save;
        }

        /// <summary>Moves the saved last login back a day, so the next start is a new day.</summary>
        public static void Yesterday(string save)
        {
            var file = Path.Combine(save, "prefs.json");
            var p = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file));
            p["strings"]["lastLoginDay"] = DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
            File.WriteAllText(file, p.ToString());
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
            using (var s = new Session(save)) return s.Do(commands);
        }

        /// <summary>The player kept running on a save folder: each <see cref="Do"/> types commands and returns what
        /// they printed (the first also what the start printed), so a test can choose its next move from the screen.</summary>
        public sealed class Session : IDisposable
        {
            const string End = "dump ~";
            readonly Process p;
            readonly System.Threading.Tasks.Task<string> err;

            public Session(string save)
            {
                var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Game.exe");
                p = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" \"{save}\"")
                {
                    RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                    UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                });
                err = p.StandardError.ReadToEndAsync();
            }

            public string Do(params string[] commands)
            {
                foreach (var c in commands) p.StandardInput.WriteLine(c);
                p.StandardInput.WriteLine(End);
                var text = new System.Text.StringBuilder();
                var line = p.StandardOutput.ReadLineAsync();
                while (line.Wait(240000) && line.Result != null && line.Result != "NOTFOUND ~")
                {
                    if (line.Result != "> " + End) text.Append(line.Result).Append('\n');
                    line = p.StandardOutput.ReadLineAsync();
                }
                Assert.True(line.IsCompleted, "player did not answer");
                Assert.DoesNotContain("EXCEPTION", text.ToString());
                return text.ToString();
            }

            public void Dispose()
            {
                p.StandardInput.Close();
                Assert.True(p.WaitForExit(240000), "player did not end");
                Assert.DoesNotContain("EXCEPTION", err.Result);
                p.Dispose();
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
