/*
 * Creates and seeds the role, robot and mission tables through the SqliteHelper singleton, and
 * reads and writes the player's row, missions and rank data. Each Create*Table method asks the
 * helper whether its table exists, reads a count from the returned reader, and builds and seeds
 * the table only when that count is zero or less. Values handed to InsertInto and UpdateInfo are
 * SQL literal fragments: text carries its own single quotes, numbers go bare, and the player name
 * has embedded quotes doubled. The player lives in the role table under myRoleId and is copied
 * into the robot table by UpdateMyInfoIntoRobot so it can be ranked among the robots. The country
 * and current level come from SimpleStorage, not from the database.
 */
using UnityEngine;
using System.Data;
using Mono.Data.Sqlite;
using System.Collections.Generic;

 namespace TaltaNex
{
     public class DbMgr
     {
         /// <summary>
         /// 这个是玩家的roleid
         /// </summary>
         public const string myRoleId = "10000100";

         /// <summary>
         /// Created on the first Instance() call and reused after that.
         /// </summary>
         private static DbMgr _instance;
         /// <summary>
         /// Each entry is already a quoted SQL text literal. GetRandomNameByCountry switches on
         /// exactly these strings, and ReadMyCountry falls back to the first one.
         /// </summary>
         string[] countries = new string[] { "'flag (218)'", "'flag (1)'", "'flag (151)'", "'flag (190)'", "'flag (217)'" };

         /// <summary>
         /// The table names are set once in the constructor and are read-only afterwards.
         /// </summary>
         public string roleTable { get; }
         public string robotTable { get; }
         public string missionTable { get; }

         public DbMgr()
         {
             roleTable = "Role";
             robotTable = "Robot";
             missionTable = "Mission";
         }

         public static DbMgr Instance()
         {

             if (_instance == null)
             {
                 _instance = new DbMgr();
             }
             return _instance;
         }

        /// <summary>
        /// Builds the role table when it is absent and inserts the player's single row. If
        /// ExistTable returns null, nothing happens. If the reader has no rows, notExist stays
        /// false and the table is not created either.
        /// </summary>
        public void CreateRoleTable()
        {
            SqliteDataReader reader = SqliteHelper.Instance.ExistTable(roleTable);
            if (reader == null)
            {
                return;
            }
            bool notExist = false;
            while (reader.Read())
            {
                // Only the last row read decides, and a count of zero or less means the table is
                // missing.
                notExist = reader.GetInt32(0) <= 0;
            }
            if (notExist)
            {
                // The names, types and constraints are parallel arrays with ten entries each,
                // matched by position, so adding a column means adding to all three.
                SqliteHelper.Instance.CreateTable(roleTable, new string[] {
                     "ID",
                     "GOLD",
                     "CHARAC",
                     "SKIN",
                     "FACE",
                     "WEAPONL",
                     "WEAPONR",
                     "NECK",
                     "HEAD",
                     "NAME"
                 }, new string[] { "KEY", "INT", "INT", "INT", "INT", "INT", "INT", "INT", "INT", "TEXT" },
                     new string[] { "NOT NULL", "NOT NULL", "NOT NULL", "NOT NULL", "NOT NULL", "NOT NULL", "NOT NULL", "NOT NULL", "NOT NULL", "NOT NULL" });

                // Values follow the column order above: the ID, zero for each of the eight INT
                // columns, then the default name as a quoted literal.
                SqliteHelper.Instance.InsertInto(roleTable, new string[] { myRoleId, "0", "0", "0", "0", "0", "0", "0", "0", "'扫雷达人'" });
            }
            
        }

        /// <summary>
        /// Builds the robot table when it is absent and fills it with 100 robots. Each robot gets a
        /// random country, a name generated for that country and a random level.
        /// </summary>
        public void CreateRobotTable()
        {
            SqliteDataReader reader = SqliteHelper.Instance.ExistTable(robotTable);
            if (reader == null)
            {
                return;
            }
            bool notExist = false;
            while (reader.Read())
            {
                notExist = reader.GetInt32(0) <= 0;
            }
            
            if (notExist)
            {
                SqliteHelper.Instance.CreateTable(robotTable, new string[] {
                     "ID",
                     "NAME",
                     "COUNTRY",
                     "LEVELS"
                 }, new string[] { "KEY", "TEXT", "TEXT", "INT" },
                     new string[] { "NOT NULL", "NOT NULL", "NOT NULL", "NOT NULL" });
                // Levels use System.Random, while the country pick in GetRandomCountry uses
                // UnityEngine.Random.
                System.Random rand = new System.Random();
                for (int i = 0; i < 100; i++)
                {
                    // Pads indexes below 10 with a zero so every id has eight digits, for example
                    // i = 7 gives "10000007" and i = 42 gives "10000042".
                    string id = "100000" + (i < 10 ? "0" + i : i.ToString());
                    string countryName = GetRandomCountry();
                    string name = GetRandomNameByCountry(countryName);
                    // rand.Next(100) gives levels from 0 to 99. The name and country are already
                    // quoted literals, and id and level go in as bare numbers.
                    SqliteHelper.Instance.InsertInto(robotTable, new string[] { id, name, countryName ,rand.Next(100).ToString()});
                }
            }
        }

        /// <summary>
        /// Creates the mission table with five columns and inserts no rows, so GetMission yields
        /// null for an index until a row with that ID has been written.
        /// </summary>
        public void CreateMissionTable()
        {
            SqliteDataReader reader = SqliteHelper.Instance.ExistTable(missionTable);
            if (reader == null)
            {
                return;
            }
            bool notExist = false;
            while (reader.Read())
            {
                notExist = reader.GetInt32(0) <= 0;
            }

            if (notExist)
            {
                SqliteHelper.Instance.CreateTable(missionTable, new string[] {
                     "ID",
                     "INDEXS",
                     "RANDOMNUM",
                     "PROGRESS",
                     "ISCLAIMED"
                 }, new string[] { "KEY", "INT", "INT", "INT", "BOOLEAN" },
                     new string[] { "NOT NULL", "NOT NULL", "NOT NULL", "NOT NULL", "NOT NULL"});
            }
        }

        /// <summary>
        /// Reads the row whose ID equals index and rebuilds a Mission from it. Column 1 picks the
        /// MissionSub from MissionConfig, and column 2 picks the condition and target count within
        /// it. Only the first row is used, and the out value is null when no row matches.
        /// </summary>
        public void GetMission(int index, out Mission mission)
        {
            SqliteDataReader reader = SqliteHelper.Instance.ReadSpecificData(missionTable, "ID", index.ToString());
            while (reader.Read())
            {
                MissionSub submission = MissionConfig.GetItems(reader.GetInt32(1));
                mission = new Mission(index, submission, true);
                mission.randomNum = reader.GetInt32(2);
                // The stored RANDOMNUM is used as an index into both the condition and num arrays,
                // so it must be within the bounds of both.
                mission.condition = submission.condition[reader.GetInt32(2)];
                mission.num = submission.num[reader.GetInt32(2)];
                mission.progress = reader.GetInt32(3);
                mission.isClaimed = reader.GetBoolean(4);
                return;
            }
            mission = null;
        }

        /// <summary>
        /// Writes the mission's state into the row keyed by the index argument. mission.index goes
        /// into INDEXS, and isClaimed is written as "1" or "0" for the BOOLEAN column.
        /// </summary>
        public void SetMission(int index, Mission mission)
        {
            SqliteHelper.Instance.UpdateInfo(missionTable, index.ToString(), new string[] { "INDEXS", "RANDOMNUM", "PROGRESS", "ISCLAIMED" }, new string[] { mission.index.ToString(), mission.randomNum.ToString(), mission.progress.ToString(), mission.isClaimed?"1":"0" });
        }

        /// <summary>
        /// Updates a single column of one mission row. The value must already be in SQL literal
        /// form, with quotes if it is text.
        /// </summary>
        public void SetMission(int index, string col, string value)
        {
            SqliteHelper.Instance.UpdateInfo(missionTable, index.ToString(), new string[] { col}, new string[] { value});
        }

        /// <summary>
        /// Deletes the table's contents through the helper only when the existence count is above
        /// zero, which is the reverse of the test in the Create*Table methods.
        /// </summary>
        public void ClearTable(string tableName)
        {
            SqliteDataReader reader = SqliteHelper.Instance.ExistTable(tableName);
            if (reader == null)
            {
                return;
            }
            bool exists = false;
            while (reader.Read())
            {
                exists = reader.GetInt32(0) > 0;
            }

            if (exists)
            {
                SqliteHelper.Instance.Delete(tableName);
            }
        }

        /// <summary>
        /// The column is chosen by the enum member's name, so EnumRoleData names must match the
        /// role table's column names exactly. The result is 0 when no row is read.
        /// </summary>
        public int ReadMyRoleData(EnumRoleData dataName)
        {
            SqliteDataReader reader = SqliteHelper.Instance.ReadData(roleTable, myRoleId, dataName.ToString());
            int data = 0;
            while (reader.Read())
            {
                data = reader.GetInt32(0);
            }
            return data;
        }

        /// <summary>
        /// Reads the robot-table row that ReadRankInfoDesc returns for this rank, ordered by
        /// LEVELS. RankInfo is assigned field by field through an out parameter, so all five fields
        /// must be set before the return. When no row comes back, a default RankInfo is returned.
        /// </summary>
        public void GetInfoByRank(int rank,out RankInfo rankInfo)
        {
            SqliteDataReader reader = SqliteHelper.Instance.ReadRankInfoDesc(rank.ToString(), robotTable, "LEVELS");
            while (reader.Read())
            {
                rankInfo.ID = reader.GetValue(0).ToString();
                rankInfo.NAME = reader.GetValue(1).ToString();
                rankInfo.COUNTRY = reader.GetValue(2).ToString();
                rankInfo.LEVELS = reader.GetInt32(3);
                // The rank is the argument itself, while ReadMyRankData reads it from a fifth
                // column of the reader.
                rankInfo.RANK = rank;
                return;
            }
            rankInfo = new RankInfo();
           
        }

        /// <summary>
        /// Looks up the player's row in the robot table by myRoleId. The helper's query must supply
        /// the rank as column 4. This only finds something after UpdateMyInfoIntoRobot has added
        /// the player, and until then it yields a default RankInfo.
        /// </summary>
        public void ReadMyRankData(out RankInfo rankInfo)
        {
            SqliteDataReader reader = SqliteHelper.Instance.ReadSpecificDataDesc(robotTable, "LEVELS", "ID", myRoleId);
            while (reader.Read())
            {
                rankInfo.ID = reader.GetValue(0).ToString();
                rankInfo.NAME = reader.GetValue(1).ToString();
                rankInfo.COUNTRY = reader.GetValue(2).ToString();
                rankInfo.LEVELS = reader.GetInt32(3);
                rankInfo.RANK = reader.GetInt32(4);
                return;
            }
            rankInfo = new RankInfo();
        }

        public void UpdateMyInfoIntoRobot()
        {
            // The name is re-quoted and its quotes doubled each time, because ReadMyName returns
            // the stored text without quotes.
            string myname = "'" + ReadMyName().Replace("'", "''") + "'";
            // Updates the existing player row, or inserts one the first time. The country from
            // ReadMyCountry already carries its quotes, and the level from GetCurLv goes in as a
            // bare number.
            if (SqliteHelper.Instance.ExistItem(robotTable, "ID", myRoleId))
            {
                SqliteHelper.Instance.UpdateInfo(robotTable, myRoleId, new string[] { "ID", "NAME", "COUNTRY", "LEVELS" }, new string[] { myRoleId, myname, ReadMyCountry(), GetCurLv() });
            }
            else
            {
                SqliteHelper.Instance.InsertInto(robotTable, new string[] { myRoleId, myname, ReadMyCountry(), GetCurLv() });
            }
          
        }
        /// <summary>
        /// 保存名字
        /// </summary>
        /// <param name="name"></param>
        public void SetMyName(string name)
        {
            // A null name is stored as an empty string, and quotes are doubled, so O'Neil becomes
            // 'O''Neil'. The update must come before UpdateMyInfoIntoRobot, because that method
            // reads the name back from the role table.
            SqliteHelper.Instance.UpdateInfo(roleTable, myRoleId, new string[] { "NAME" }, new string[] { "'" + (name ?? "").Replace("'", "''") + "'" });
            UpdateMyInfoIntoRobot();
        }

        /// <summary>
        /// Returns the stored name, or the default literal when no row is read.
        /// </summary>
        public string ReadMyName()
        {
            SqliteDataReader reader = SqliteHelper.Instance.ReadData(roleTable, myRoleId,EnumRoleData.NAME.ToString());
            string name = "扫雷达人";
            while (reader.Read())
            {
                name = reader.GetString(0);
            }
            return name;
        }
        /// <summary>
        /// 读取玩家身上所有装备的对应Id
        /// </summary>
        /// <returns></returns>
        public Dictionary<EnumDressPart, int> ReadMyRoleDressIds()
        {
            // Covers seven appearance columns and leaves out GOLD and NAME. Each entry runs its
            // own query through ReadMyRoleData.
            Dictionary<EnumDressPart, int> dressIds = new Dictionary<EnumDressPart, int>();
            dressIds.Add(EnumDressPart.Charac, ReadMyRoleData(EnumRoleData.CHARAC));
            dressIds.Add(EnumDressPart.skin, ReadMyRoleData(EnumRoleData.SKIN));
            dressIds.Add(EnumDressPart.face, ReadMyRoleData(EnumRoleData.FACE));
            dressIds.Add(EnumDressPart.head, ReadMyRoleData(EnumRoleData.HEAD));
            dressIds.Add(EnumDressPart.neck, ReadMyRoleData(EnumRoleData.NECK));
            dressIds.Add(EnumDressPart.weaponR, ReadMyRoleData(EnumRoleData.WEAPONR));
            dressIds.Add(EnumDressPart.weaponL, ReadMyRoleData(EnumRoleData.WEAPONL));
            return dressIds;
        }

        /// <summary>
        /// 设置玩家对应数据
        /// </summary>
        /// <param name="dataName"></param>
        /// <param name="value"></param>
        public void SetMyRoleData(EnumRoleData dataName, int value)
        {
            // The int is turned into a bare numeric literal by value + "".
            SqliteHelper.Instance.UpdateInfo(roleTable, myRoleId, new string[] { dataName.ToString() }, new string[] { value+"" });
        }

        public void SetMyRoleData(Dictionary<EnumRoleData, int> dataNames)
        {
            // Issues one UpdateInfo per entry, in the dictionary's enumeration order.
            foreach (var kv in dataNames)
            {
                SetMyRoleData(kv.Key, kv.Value);
            }
        }

        /// <summary>
        /// Returns the player's country as a quoted literal that can be stored directly. On the
        /// first call, when storage holds an empty string, the first countries entry is saved and
        /// then returned.
        /// </summary>
        public string ReadMyCountry()
        {
            string prefKey = prefName.country.ToString();

            if (SimpleStorage.Instance().GetString(prefKey).Length <= 0)
            {
                SimpleStorage.Instance().SetString(prefKey, "'flag (218)'");
            }
            return SimpleStorage.Instance().GetString(prefKey);
        }

        string GetRandomCountry()
        {
            // UnityEngine.Random.Range with int arguments excludes the maximum, so index runs from
            // 0 to countries.Length - 1.
            int index = Random.Range(0, countries.Length);
            return countries[index];
        }

        /// <summary>
        /// Maps a country literal to a quoted name from that country's generator. Two of the five
        /// entries share English.GetName, and the generated names are wrapped in quotes without
        /// doubling any quotes inside them.
        /// </summary>
        string GetRandomNameByCountry(string country)
        {
            switch (country)
            {
                case "'flag (218)'":
                    return "'" + Chinese.GetName(true) + "'";
                case "'flag (1)'":
                    return "'" + Korea.GetName() + "'";
                case "'flag (151)'":
                    return "'" + English.GetName() + "'";
                case "'flag (190)'":
                    return "'" + English.GetName() + "'";
                case "'flag (217)'":
                    return "'" + Japan.GetName() + "'";
                default:
                    return "'扫雷达人'";
            }
        }

        /// <summary>
        /// Returns the current level as a string from storage, so it can be stored as a bare INT
        /// literal. The first time it is read empty, it is set to "1" and saved.
        /// </summary>
        public string GetCurLv()
        {
            string prefKey = prefName.curLevel.ToString();
            string lv = SimpleStorage.Instance().GetString(prefKey);
            if (lv.Length <= 0)
            {
                lv = "1";
                SimpleStorage.Instance().SetString(prefKey, lv);
            }
            return lv;
        }

        public string GetMyRoleID()
        {
            return myRoleId;
        }

        /// <summary>
        /// HasRows is captured before the reader is drained by the empty loop. Reading every row
        /// consumes the whole result set.
        /// </summary>
        public bool IsTableEmpty(string tableName)
        {
            var reader = SqliteHelper.Instance.ReadFullTable(tableName);
            bool HasRows = reader.HasRows;
            while (reader.Read())
            {

            }
            return !HasRows;
        }
    }
}
