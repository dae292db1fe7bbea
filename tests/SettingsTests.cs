/*
 * Walks the settings dialogs from the lobby with Play and checks that each change shows up in
 * settings and elsewhere, such as the ranking header or the audio state after a restart. Name and
 * country go through their own dialogs, closed by confirm or cancel buttons. Music is toggled by
 * tapping its slider. The music test reuses one save over two Run calls, so the second start must
 * read the stored choice.
 */
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    /// <summary>The settings screen from the lobby: name, country and music.</summary>
    public class SettingsTests
    {
        const string Field = "ModifyNameUI/Canvas/inputField";
        /// <summary>
        /// The bracket suffix picks one cloned country item by index.
        /// </summary>
        const string Flags = "ModifyCountryUI/Canvas/scroll/Viewport/content/itemPrefab(Clone)";

        [Fact]
        public void NameChangeRefusesTooLongAndStoresGoodOne()
        {
            var o = Play.FromLobby(
                "tap PreviewUI/Canvas/btnSetting", "tap SettingMain/Canvas/bg/nameGroup/btnModifyName",
                "type " + Field + " 七个汉字的名字啊", "tap ModifyNameUI/Canvas/btnConfirm", "dump ModifyNameUI",
                "type " + Field + " 雷神Tom", "tap ModifyNameUI/Canvas/btnConfirm", "dump ModifyNameUI/Canvas",
                "tap SettingMain/Canvas/bgClick", "tap PreviewUI/Canvas/btnSetting", "dump SettingMain/Canvas/bg/nameGroup/name",
                "tap SettingMain/Canvas/bgClick", "tap PreviewUI/Canvas/btnRank", "wait 1", "dump RankUI/Canvas/myName");
            var refused = Play.After(o, "dump ModifyNameUI");
            // The first name is refused: the dialog stays open with a hint, read from the first
            // ModifyNameUI dump.
            Assert.Contains("hint text=\"超出字数\"", refused);
            // The second name is accepted, so the dialog is gone by the time of its dump.
            Assert.Contains("NOTFOUND", Play.After(o, "dump ModifyNameUI/Canvas"));
            // The accepted name appears both in settings and in the ranking header.
            Assert.Contains("text=\"雷神Tom\"", Play.After(o, "dump SettingMain/Canvas/bg/nameGroup/name"));
            Assert.Contains("text=\"雷神Tom\"", Play.After(o, "dump RankUI/Canvas/myName"));
        }

        [Fact]
        public void CountryChangeIsStoredAndCancelDropsThePick()
        {
            var o = Play.FromLobby(
                "tap PreviewUI/Canvas/btnSetting", "tap SettingMain/Canvas/bg/nameGroup/btnModifyCountry",
                "dump " + Flags + "[217]", "tap " + Flags + "[4]/image", "tap ModifyCountryUI/Canvas/btnConfirm",
                "dump SettingMain/Canvas/bg/nameGroup/country",
                "tap SettingMain/Canvas/bg/nameGroup/btnModifyCountry", "tap " + Flags + "[6]/image",
                "tap ModifyCountryUI/Canvas/btnCancel", "tap SettingMain/Canvas/bg/nameGroup/btnModifyCountry",
                "dump " + Flags + "[6]", "tap ModifyCountryUI/Canvas/btnConfirm",
                "dump SettingMain/Canvas/bg/nameGroup/country/content",
                "tap SettingMain/Canvas/bgClick", "tap PreviewUI/Canvas/btnRank", "wait 1", "dump RankUI/Canvas/country");
            // Before any pick, item 217 carries a bg image, which marks the selected item.
            Assert.Contains("bg [Image]", Play.After(o, "dump " + Flags + "[217]"));
            // Confirming item 4 shows flag (5) in settings right away.
            Assert.Contains("sprite=flag (5)", Play.After(o, "dump SettingMain/Canvas/bg/nameGroup/country"));
            // Item 6 was picked and then cancelled, so it is not marked when the dialog reopens.
            Assert.DoesNotContain("bg [Image]", Play.After(o, "dump " + Flags + "[6]"));
            // Confirming with no new pick keeps flag (5), and the ranking header shows it too.
            Assert.Contains("sprite=flag (5)", Play.After(o, "dump SettingMain/Canvas/bg/nameGroup/country/content"));
            Assert.Contains("sprite=flag (5)", Play.After(o, "dump RankUI/Canvas/country"));
        }

        [Fact]
        public void MusicOffIsStoredAndReadBackOnNextStart()
        {
            var save = Play.NewSave();
            var first = new List<string>(Play.ToLobby) {
                "tap PreviewUI/Canvas/btnSetting", "tap SettingMain/Canvas/bg/btnGroup/music/sliderMusic",
                "dump SettingMain/Canvas/bg/btnGroup/music", "tap SettingMain/Canvas/bgClick", "dump AudioMgr" };
            var o = Play.Run(save, first.ToArray());
            Assert.Contains("Text text=\"OFF\"", Play.After(o, "dump SettingMain/Canvas/bg/btnGroup/music"));
            // The audio manager reports itself as muted once the slider is tapped off.
            Assert.Contains("AudioMgr audio=press(muted) [", Play.After(o, "dump AudioMgr"));

            // Second start on the same save; wait 8 covers loading, since the form is already
            // done.
            o = Play.Run(save, "wait 8", "tap PreviewUI/Canvas/btnSetting", "dump SettingMain/Canvas/bg/btnGroup/music",
                "tap SettingMain/Canvas/bg/btnGroup/music/sliderMusic", "dump AudioMgr");
            // No background music starts before the slider is tapped again, which shows the stored
            // off setting was read at startup.
            Assert.DoesNotContain("Audio play bgm", o.Substring(0, o.IndexOf("> tap SettingMain/Canvas/bg/btnGroup/music/sliderMusic")));
            Assert.Contains("sliderMusic value=0", Play.After(o, "dump SettingMain/Canvas/bg/btnGroup/music"));
            // Tapping the slider again turns the music back on.
            Assert.Contains("audio=bgm", Play.After(o, "dump AudioMgr"));
        }
    }
}
