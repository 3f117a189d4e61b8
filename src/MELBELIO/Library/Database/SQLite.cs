/*
 * Wraps one System.Data.SQLite connection to a database file in the application directory, opened
 * in the constructor and kept open until Close. Writes go through Command, which returns affected
 * rows or -1 on any error. Reads go through ReadCommand, which returns a DataTable. Values are
 * escaped by doubling single quotes and wrapped in quotes, while table, column and key names are
 * inserted verbatim. Clause supplies the select list and WHERE text.
 */
using System.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;

namespace MELBELIO.Library.Database
{
    public class SQLite
    {
        readonly SQLiteConnection connection = null;
        
        public SQLite(string DBName = "database.db")
        {
            // The path is BaseDirectory, a backslash and DBName; with default settings SQLite
            // creates the file if it is absent.
            connection = new SQLiteConnection($@"Data Source=" + AppDomain.CurrentDomain.BaseDirectory + $@"\" + DBName);
            connection.Open();
        }

        public void Close() =>
            connection.Close();

        /// <summary>
        /// Doubling each single quote lets a value sit inside '...': a'b becomes a''b. Null stays
        /// null.
        /// </summary>
        internal static string Escape(string value) =>
            value?.Replace("'", "''");

        /// <summary>
        /// Each table starts with an autoincrement integer key, named _id unless indexField is
        /// given, and a reg_date column defaulting to local time. IF NOT EXISTS makes repeat calls
        /// no-ops even if the existing table differs.
        /// </summary>
        public void CreateTable(string tableName, string indexField = "")
        {
            indexField = string.IsNullOrEmpty(indexField) ? "_id" : indexField;
            Command($"CREATE TABLE IF NOT EXISTS {tableName}" +
                $" ({indexField} INTEGER PRIMARY KEY AUTOINCREMENT," +
                $" reg_date DATETIME DEFAULT (DATETIME('now', 'localtime')))");
        }

        public void RenameTable(string oldName, string newName)
        {
            Command($"ALTER TABLE {oldName} RENAME TO {newName}");
        }

        /// <summary>
        /// The type is the enum member's name, plus the limit in parentheses when at least 1:
        /// VARCHAR with 20 gives VARCHAR(20). Command already turns errors such as a duplicate
        /// column into -1, which is discarded here.
        /// </summary>
        public void AddColumn(string tableName, string columnName, DataType dataType, int limit = 0)
        {
            string type = dataType.ToString();
            
            try 
            {
                Command($"ALTER TABLE {tableName} ADD COLUMN {columnName} {type}"
                    + (limit < 1 ? "" : $"({limit})"));
            }
            catch { }
        }

        /// <summary>
        /// Builds one quoted value list: {a: "1", b: "x'y"} gives INSERT INTO t(a,b) VALUES
        /// ('1','x''y'). string.Join treats null as empty, so null values are stored as '' rather
        /// than NULL.
        /// </summary>
        public int Insert(string tableName, Dictionary<string, string> pairs)
        {
            string[] keys = pairs.Keys.ToArray();
            string[] values = pairs.Values.Select(v => Escape(v)).ToArray();
            return Command($"INSERT INTO {tableName}({string.Join(",", keys)}) VALUES ('{string.Join("','", values)}')");
        }

        public int Insert(string tableName, params (string, string)[] pairs)
        {
            string[] keys = new string[pairs.Length];
            string[] values = new string[pairs.Length];

            // Pairs each tuple with its position so a key and its value land at the same index of
            // their arrays.
            foreach (var (value, index) in pairs.Select((value, index) => (value, index)))
            {
                keys[index] = value.Item1;
                values[index] = Escape(value.Item2);
            }
            return Command($"INSERT INTO {tableName}({string.Join(",", keys)}) VALUES ('{string.Join("','", values)}')");
        }

        /// <summary>
        /// Adds a row filled only from column defaults, such as the next key and reg_date.
        /// </summary>
        public int Insert(string tableName)
        {
            return Command($"INSERT INTO {tableName} DEFAULT VALUES");
        }

        /// <param name="indexField">Key Field</param>
        public int Update(string tableName, string indexField, Clause clause, Dictionary<string, string> pairs)
        {
            // Each pair adds key='value', and Trim drops the last comma; with no pairs the SET is
            // empty and Command returns -1. The WHERE text begins with 1=1, so a clause without
            // conditions updates every row.
            string str = "";
            foreach (var a in pairs)
            {
                str += (a.Key + "='" + Escape(a.Value) + "',");
            }

            return Command($"UPDATE {tableName} SET {str.Trim(',')} WHERE {clause.GetWhere()}");
        }

        public int Update2(string tableName, Clause clause, params (string, string)[] pairs)
        {
            string str = "";
            foreach (var (key, value) in pairs)
            {
                str += (key + "='" + Escape(value) + "',");
            }
            return Command($"UPDATE {tableName} SET {str.Trim(',')} WHERE {clause.GetWhere()}");
        }

        public int Update(string tableName,string indexField, Clause clause, params (string, string)[] pairs)
        {
            string str = "";
            foreach (var (key, value) in pairs)
            {
                str += (key + "='" + Escape(value) + "',");
            }
            return Command($"UPDATE {tableName} SET {str.Trim(',')} WHERE {clause.GetWhere()}");
        }

        public DataTable Select(string tableName, Clause clause = null)
        {
            if (clause == null) clause = new Clause();
            return ReadCommand(clause.GetSQL(tableName));
        }

        /// <summary>
        /// Deletes all rows, then resets the table's SQLITE_SEQUENCE counter so the next
        /// AUTOINCREMENT key is 1 again; the returned count comes from that reset only.
        /// </summary>
        public int Truncate(string tableName)
        {
            Command($"DELETE FROM {tableName}");
            return Command($"UPDATE SQLITE_SEQUENCE SET seq = 0 WHERE name = '{Escape(tableName)}'");
        }

        public DataTable GetTableInfo()
        {
            Clause clause = new Clause("tbl_name");
            return Select("sqlite_master", clause);
        }

        /// <summary>
        /// sqlite_master rows match on tbl_name, so the result holds the table's CREATE statement
        /// plus the SQL of any indexes on it.
        /// </summary>
        public DataTable GetColumnInfo(string tableName)
        {
            Clause clause = new Clause("sql");
            clause.AddWhere("and", "tbl_name", "=", tableName);
            return Select("sqlite_master", clause);
        }

        public DataTable SelectQuery(string sql)
        {
            return ReadCommand(sql);
        }

        public int Delete(string tableName, Clause clause = null)
        {
            if (clause == null) clause = new Clause();
            return Command($"DELETE FROM {tableName} WHERE {clause.GetWhere()}");
        }

        /// <summary>
        /// MAX on an empty table yields one NULL row, returned as -1; the column queried is always
        /// _id, whatever indexField CreateTable was given.
        /// </summary>
        public int GetRecentIndex(string tableName)
        {
            DataTable dt = ReadCommand($"SELECT MAX(_id) as _id FROM {tableName} WHERE 1=1");
            if (dt.Rows.Count > 0 && dt.Rows[0]["_id"] != DBNull.Value)
            {
                return Convert.ToInt32(dt.Rows[0]["_id"]);
            }
            else
            {
                return -1;
            }
        }

        public enum DataType
        {
            NULL,
            INTEGER,
            REAL,
            TEXT,
            VARCHAR,
            BLOB
        }

        /// <summary>
        /// Any exception, from a syntax error to a constraint failure, is caught and reported only
        /// as -1.
        /// </summary>
        public int Command(string sql)
        {
            
            try
            {
                using SQLiteCommand command = new SQLiteCommand(sql, connection);
                int rows = command.ExecuteNonQuery();

                return rows;
            }
            catch(Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Unlike Command, exceptions reach the caller here. The table is fully loaded before the
        /// reader closes, so it remains usable after disposal.
        /// </summary>
        public DataTable ReadCommand(string sql)
        {
            using SQLiteCommand command = new SQLiteCommand(sql, connection);
            using SQLiteDataReader rdr = command.ExecuteReader();
            DataTable dt = new DataTable();
            dt.Load(rdr);
            rdr.Close();
            return dt;
        }
    }
}
