/*
 * Runs SQL on one SQLite connection that is opened on first use and kept open. Each public method
 * builds its statement text, quoting table and column names with Id, and hands the values to
 * Command. Command binds them in order as @p0, @p1 and so on, after Value turns each string into
 * text or a long. Methods that return a SqliteDataReader leave it open for the caller to read and
 * dispose.
 */
using System.Globalization;
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;

namespace TaltaNex
{
    /// <summary>
    /// sqlite数据库（persistentDataPath下的一个文件），第一次用时打开。
    /// 表名和列名来自DbMgr的常量，直接作为标识符；值都用参数绑定：
    /// 'O''Neil'这样带引号的文本去掉引号再绑定，纯数字按long绑定，其余按文本。
    /// </summary>
    public class SqliteHelper
    {
        public static SqliteHelper Instance = new SqliteHelper();
        private SqliteConnection _connection;

        private SqliteConnection Connection
        {
            get
            {
                if (_connection == null)
                {
                    // SQLite creates the file if it does not exist yet.
                    _connection = new SqliteConnection("Data Source=" + Path.Combine(Application.persistentDataPath, "game.db"));
                    _connection.Open();
                }
                return _connection;
            }
        }

        //表名数量的reader
        public SqliteDataReader ExistTable(string tableName)
        {
            return Command("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @p0", tableName).ExecuteReader();
        }

        public void CreateTable(string tableName, string[] colNames, string[] colTypes, string[] constraints)
        {
            string[] cols = new string[colNames.Length];
            for (int i = 0; i < colNames.Length; i++)
            {
                // colTypes and constraints are read by the same index, so each needs at least
                // colNames.Length entries; an empty constraint only leaves a trailing space.
                cols[i] = Id(colNames[i]) + " " + colTypes[i] + " " + constraints[i];
            }
            Command("CREATE TABLE " + Id(tableName) + " (" + string.Join(", ", cols) + ")").ExecuteNonQuery();
        }

        public void InsertInto(string tableName, string[] values)
        {
            string[] names = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                names[i] = "@p" + i;
            }
            // Values go in table column order with no column list, so their count has to equal the
            // table's column count.
            Command("INSERT INTO " + Id(tableName) + " VALUES (" + string.Join(", ", names) + ")", values).ExecuteNonQuery();
        }

        //按ID更新几列
        public void UpdateInfo(string tableName, string id, string[] cols, string[] values)
        {
            string[] sets = new string[cols.Length];
            string[] args = new string[values.Length + 1];
            for (int i = 0; i < cols.Length; i++)
            {
                sets[i] = Id(cols[i]) + " = @p" + i;
                args[i] = values[i];
            }
            args[values.Length] = id;
            // Example: cols {A, B}, values {"5", "'x'"} and id "7" give UPDATE "T" SET "A" = @p0,
            // "B" = @p1 WHERE ID = @p2, bound to 5, x and 7.
            Command("UPDATE " + Id(tableName) + " SET " + string.Join(", ", sets) + " WHERE ID = @p" + values.Length, args).ExecuteNonQuery();
        }

        //按ID读一列
        public SqliteDataReader ReadData(string tableName, string id, string col)
        {
            return Command("SELECT " + Id(col) + " FROM " + Id(tableName) + " WHERE ID = @p0", id).ExecuteReader();
        }

        public SqliteDataReader ReadSpecificData(string tableName, string col, string value)
        {
            return Command("SELECT * FROM " + Id(tableName) + " WHERE " + Id(col) + " = @p0", value).ExecuteReader();
        }

        //那一行的0..3列，加上按orderCol降序的名次（从0开始，同分按rowid先后）作为第4列
        public SqliteDataReader ReadSpecificDataDesc(string tableName, string orderCol, string col, string value)
        {
            string table = Id(tableName), order = Id(orderCol);
            // A row's rank counts the rows with a higher value, plus equal ones with a smaller
            // rowid: scores 90, 80, 80 in rowid order rank 0, 1 and 2.
            return Command("SELECT t.*, (SELECT COUNT(*) FROM " + table + " o WHERE o." + order + " > t." + order +
                " OR (o." + order + " = t." + order + " AND o.rowid < t.rowid)) FROM " + table + " t WHERE t." + Id(col) + " = @p0", value).ExecuteReader();
        }

        //按orderCol降序第rank名（从0开始）的那一行
        public SqliteDataReader ReadRankInfoDesc(string rank, string tableName, string orderCol)
        {
            // Ties are broken by rowid the same way as in ReadSpecificDataDesc, so a rank from
            // there selects the same row here; rank is bound as a long when it is an integer
            // string.
            return Command("SELECT * FROM " + Id(tableName) + " ORDER BY " + Id(orderCol) + " DESC, rowid LIMIT 1 OFFSET @p0", rank).ExecuteReader();
        }

        public bool ExistItem(string tableName, string col, string value)
        {
            // SQLite returns COUNT(*) as a 64-bit integer, which is why the result is cast to
            // long.
            return (long)Command("SELECT COUNT(*) FROM " + Id(tableName) + " WHERE " + Id(col) + " = @p0", value).ExecuteScalar() > 0;
        }

        //删除表里所有行
        public void Delete(string tableName)
        {
            Command("DELETE FROM " + Id(tableName)).ExecuteNonQuery();
        }

        public SqliteDataReader ReadFullTable(string tableName)
        {
            return Command("SELECT * FROM " + Id(tableName)).ExecuteReader();
        }

        SqliteCommand Command(string sql, params string[] values)
        {
            SqliteCommand cmd = Connection.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, Value(values[i]));
            }
            return cmd;
        }

        //'...'去掉引号，''还原成'；纯数字按long；其余按文本
        static object Value(string value)
        {
            long num;
            // Examples: "'O''Neil'" binds O'Neil and "-12" binds -12, while "3.5", " 12" and a
            // number too big for long stay text, because only a leading sign is allowed.
            if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
            {
                return value.Substring(1, value.Length - 2).Replace("''", "'");
            }
            if (long.TryParse(value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out num))
            {
                return num;
            }
            return value;
        }

        static string Id(string name)
        {
            return "\"" + name + "\"";
        }
    }
}
