/*
 * Calls the game's rule classes in-process instead of through the player: the ID check, the role
 * and robot tables, the event bus and the data pool. The static constructor points
 * Application.persistentDataPath at a fresh temp folder before any test here runs, so the tables
 * and storage start empty. The engine collection keeps these tests from running in parallel with
 * others in that collection, since the managers are shared singletons.
 */
using System;
using System.IO;
using System.Linq;
using TaltaNex;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The rules the jobs rest on, called directly.</summary>
    [Collection("engine")]
    public class RulesTests
    {
        static RulesTests()
        {
            Application.persistentDataPath = Play.NewSave();
        }

        /// <summary>
        /// Each invalid row changes the valid pair in one way, named by its trailing comment.
        /// </summary>
        [Theory]
        [InlineData("张三", "110105199003071239", EnumVerifyID.Verify)]
        [InlineData("张三", "110105199003071230", EnumVerifyID.IllegalID)]   // checksum
        [InlineData("张三", "11010519900307123", EnumVerifyID.IllegalID)]    // length
        [InlineData("张三", "11010519900307123A", EnumVerifyID.IllegalID)]   // not a digit
        [InlineData("李四", "110105200001010011", EnumVerifyID.IllegalID)]   // the blocked number
        [InlineData("Tom", "110105199003071239", EnumVerifyID.NameError)]
        [InlineData("张三", "110105201503071235", EnumVerifyID.AgeLow)]
        public void CheckValidGivesItsCode(string name, string id, int code)
        {
            Assert.Equal(code, IDMgr.CheckValid(id, name));
        }

        [Fact]
        public void CheckValidCountsTheBirthdayNotOnlyTheYear()
        {
            // Eighteen tomorrow is under age, eighteen yesterday of age; each check character is tried.
            int[] Codes(int days) => "0123456789X".Select(c => IDMgr.CheckValid(
                "110105" + DateTime.Now.AddYears(-18).AddDays(days).ToString("yyyyMMdd") + "123" + c, "张三")).ToArray();
            // Contains is needed because the other check characters are expected to fail the
            // checksum first.
            Assert.Contains(EnumVerifyID.AgeLow, Codes(1));
            Assert.Contains(EnumVerifyID.Verify, Codes(-1));
        }

        /// <summary>
        /// Counts rows by stepping the reader to its end.
        /// </summary>
        static int Count(string table)
        {
            var r = SqliteHelper.Instance.ReadFullTable(table);
            int n = 0;
            while (r.Read()) n++;
            return n;
        }

        [Fact]
        public void DbMgrKeepsRoleRobotsNameAndRank()
        {
            var db = DbMgr.Instance();
            db.CreateRoleTable();
            db.CreateRobotTable();
            Assert.Equal(100, Count(db.robotTable));
            // Creating both tables a second time must not add rows: one role row and 100 robots
            // remain.
            db.CreateRoleTable();
            db.CreateRobotTable();
            Assert.Equal(1, Count(db.roleTable));
            Assert.Equal(100, Count(db.robotTable));

            db.SetMyRoleData(EnumRoleData.GOLD, 120);
            Assert.Equal(120, db.ReadMyRoleData(EnumRoleData.GOLD));
            // A name with an apostrophe must be stored and read back unchanged.
            db.SetMyName("O'Neil");
            Assert.Equal("O'Neil", db.ReadMyName());
            // Setting the name also adds the player to the robot table, making 100 robots plus
            // one.
            Assert.Equal(101, Count(db.robotTable));

            // curLevel 100 puts the player on top at rank 0, so ranks from DbMgr are 0-based.
            SimpleStorage.Instance().SetString(prefName.curLevel.ToString(), "100");
            db.UpdateMyInfoIntoRobot();
            db.ReadMyRankData(out RankInfo mine);
            Assert.Equal(0, mine.RANK);
            Assert.Equal("O'Neil", mine.NAME);
            Assert.Equal("flag (218)", mine.COUNTRY);
            db.GetInfoByRank(0, out RankInfo top);
            Assert.Equal(DbMgr.myRoleId, top.ID);

            // curLevel -1 drops the player to rank 100, behind every robot.
            SimpleStorage.Instance().SetString(prefName.curLevel.ToString(), "-1");
            db.UpdateMyInfoIntoRobot();
            db.ReadMyRankData(out mine);
            Assert.Equal(100, mine.RANK);
            db.GetInfoByRank(100, out RankInfo last);
            Assert.Equal(DbMgr.myRoleId, last.ID);
            db.GetInfoByRank(1, out RankInfo second);
            db.GetInfoByRank(2, out RankInfo third);
            Assert.True(second.LEVELS >= third.LEVELS);
            // A rank past the last one leaves the out value with a null ID instead of throwing.
            db.GetInfoByRank(101, out RankInfo none);
            Assert.Null(none.ID);
        }

        [Fact]
        public void EventsReachOnlyOpenUIs()
        {
            // Opening a UI below needs an AddrMgr. One is only made if none exists, because it
            // outlives a single test.
            if (AddrMgr.Instance == null) new GameObject("GameStart").AddComponent<AddrMgr>();
            int help = 0, main = 0;
            EventMgr.Instance().AddListener("Ping", EnumsUI.HelpUI, _ => help++);
            EventMgr.Instance().AddListener("Ping", EnumsUI.MainUI, _ => main++);
            // Neither listener's UI is open yet, so neither counter moves.
            EventMgr.Instance().Broadcast("Ping");
            Assert.Equal(0, help);
            var ui = UIMgr.Instance().Open<HelpUI>(EnumsUI.HelpUI);
            EventMgr.Instance().Broadcast("Ping");
            Assert.Equal(1, help);
            Assert.Equal(0, main);
            ui.CloseSelf<HelpUI>();
            EventMgr.Instance().Broadcast("Ping");
            Assert.Equal(1, help);
            // Broadcast returns false for a key that no one listens to.
            Assert.False(EventMgr.Instance().Broadcast("Nobody"));
            // One removal clears the caller from every key it listens to.
            EventMgr.Instance().AddListener("Pong", EnumsUI.HelpUI, _ => help++);
            EventMgr.Instance().RemoveListener(EnumsUI.HelpUI);
            ui = UIMgr.Instance().Open<HelpUI>(EnumsUI.HelpUI);
            EventMgr.Instance().Broadcast("Ping");
            EventMgr.Instance().Broadcast("Pong");
            ui.CloseSelf<HelpUI>();
            // help stays at 1: after the removal, neither Ping nor Pong reaches HelpUI, even while
            // it is open.
            Assert.Equal(1, help);
        }

        [Fact]
        public void DataPoolGivesBackWhatWasPushed()
        {
            // A new object comes out when a key holds nothing. A pushed one comes back only under
            // its own key, and only once.
            var pool = DataMgr<BlockData>.Instance();
            var a = pool.PopData("test");
            Assert.NotNull(a);
            pool.PushData("test", a);
            Assert.NotSame(a, pool.PopData("other"));
            Assert.Same(a, pool.PopData("test"));
            Assert.NotSame(a, pool.PopData("test"));
        }
    }
}
